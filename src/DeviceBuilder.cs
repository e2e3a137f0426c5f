/*
 * Builds or clears every BaseEntity component on this object, in the editor as well as in play
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeviceBuilder : MonoBehaviour
{
	public void BuildDevice()
	{
		foreach(BaseEntity entity in GetComponents<BaseEntity>())
		{
			entity.BuildEntity();
		}
	}
	
	public void ClearDevice()
	{
		foreach(BaseEntity entity in GetComponents<BaseEntity>())
		{
			entity.ClearEntity();
		}
	}
}
