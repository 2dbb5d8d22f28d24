/*
 * Records the local position and rotation of the transforms returned by
 * MyExtMethod.GetComponentsInRealChildren, and later restores them; myInit must run before
 * resetTrans, which reads the array it fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetChildrenTrans : MonoBehaviour
{

    private Transform[] transformArray;

    private List<Vector3> posList = new List<Vector3>();

    private List<Quaternion> rotList = new List<Quaternion>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void myInit() {
        // Index i in posList and rotList matches transformArray[i]; neither list is ever cleared.
        transformArray = MyExtMethod.GetComponentsInRealChildren<Transform>(gameObject);
        for(int i = 0; i < transformArray.Length; i++) {
            var pos = transformArray[i].localPosition;
            Vector3 tmpPos = new Vector3(pos.x, pos.y, pos.z);
            posList.Add(tmpPos);

            var rot = transformArray[i].localRotation;
            Quaternion tmpRot = new Quaternion(rot.x, rot.y, rot.z, rot.w);
            rotList.Add(tmpRot);
        }
    }

    public void resetTrans() {
        for(int i = 0; i < transformArray.Length; i++) {
            // Restores each transform to the values saved by myInit.
            transformArray[i].localPosition = posList[i];
            transformArray[i].localRotation = rotList[i];
        }
    }
}
