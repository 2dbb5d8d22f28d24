/*
 * Plain collision record (object id, stay counter, object reference) plus a component base with
 * empty overridable collision start/end hooks.
 */
using UnityEngine;

public class ColliInfo
{
	public int objId;

	public int stayCounter;

	public GameObject tmpObj;

	public ColliInfo()
	{
	}
}

public class MultiColliStayCheckDelegate : MonoBehaviour
{
	public virtual void onStartColli(GameObject colliObj)
	{
	}

	public virtual void onEndColli(GameObject colliObj)
	{
	}
}
