/*
 * Holds one bike's tuning values, set in the Unity Inspector: id, name, prices, type, four base
 * stats and an upgrade cap for each stat. The class has no logic of its own, because its Unity
 * callbacks and myInit have empty bodies.
 */
using UnityEngine;





public class BikePropData : MonoBehaviour {

    [Header("摩托id")]
    public string bikeId = "Bike1";
    [Header("摩托名称")]
    public string displayName = "moto";
    [Header("价格")][Range(0, 9999)]
    public float price = 2000;

    [Header("升级价格")]
    [Range(0, 9999)]
    public float priceForUpgrade = 200;

    [Header("摩托车类型,0--公路型，1--越野型")]
    public int bikeType = 0;


    /// <summary>
    /// Range only limits the Inspector slider, so code can still assign values outside 0–100.
    /// </summary>
    [Header("速度")]
    [Range(0, 100)]
    public float speed = 50;


    [Header("加速度")]
    [Range(0, 100)]
    public float acc = 50;

    [Header("操控性")]
    [Range(0, 100)]
    public float maneuverability = 50;

    [Header("热容量")]
    [Range(0, 100)]
    public float heatCapacity = 50;


    /// <summary>
    /// Each upgrade limit uses the same 0–100 scale as its base stat, and the default limits sit
    /// above the base default of 50.
    /// </summary>
    [Header("速度升级上限")]
    [Range(0, 100)]
    public float speedUpgradeLimit = 90;
    [Header("加速度升级上限")]
    [Range(0, 100)]
    public float accUpgradeLimit = 70;

    [Header("操控性升级上限")]
    [Range(0, 100)]
    public float maneuverabilityUpgradeLimit = 80;

    [Header("热容量升级上限")]
    [Range(0, 100)]
    public float heatCapacityUpgradeLimit = 70;


    /// <summary>
    /// HideInInspector removes this public field from the Inspector, but the field is still
    /// serialized and can be written from code.
    /// </summary>
    [HideInInspector]
    public int propMaxUpgradeTime = 5;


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
