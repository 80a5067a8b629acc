/*
 * Menu behaviour holding audio sources and toggles, with a button that quits the application.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainGUI : MonoBehaviour
{
	public List<AudioSource> musicList;
	public List<Toggle> toggleButtons;

	void Start()
	{
		
	}

	public void Quit_OnClick()
	{
		Application.Quit();
	}
}
