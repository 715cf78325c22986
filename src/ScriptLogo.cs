/*
 * Holds the logo for TiempoEstancia seconds, then opens the nick menu if no nick is saved,
 * otherwise the main menu.
 */
using UnityEngine;

public class ScriptLogo : MonoBehaviour 
{
	private float ContadorSaltar;
	
	public float TiempoEstancia = 2.0f;
	
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Update () 
	{
		ContadorSaltar += 1.0f * Time.deltaTime;

			
		if(ContadorSaltar >= TiempoEstancia){
			if(PlayerPrefs.GetString("NickJugador") == string.Empty){
				Application.LoadLevel("menuNick");
			}else{
				Application.LoadLevel("MenuPrincipal");
			}


		}
	
	}
}
