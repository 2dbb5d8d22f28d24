using UnityEngine;





/// <summary>
/// Per-rider data edited in the inspector: id, display name, price and intro text.
/// </summary>
public class RolePropData : MonoBehaviour {



	[Header("角色id")]
	public string roleId = "Role1";

	[Header("角色名称")]
	public string displayName = "阿诺";

	[Header("价格")][Range(0, 9999)]
	public float price = 2000;

    [Header("说明文字")]
    public string introText = "阿诺";

    // Use this for initialization
    void Awake()
    {
        
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void myInit()
    {
        
    }


}
