/*
 * Start and Update are empty, so this component does nothing at runtime.
 */
using UnityEngine;


public class ScreenShots : MonoBehaviour
{
	#region Unity method
	void Start()
	{
	}

	void Update()
	{
	}
	#endregion 
}
