/*
 * Shows a top-ten ranking screen. On start, a coroutine downloads a dash-separated list of name
 * and score pairs into 1-based arrays. Meanwhile OnGUI draws them over a background laid out at
 * 320x480 and scaled to the screen. It also shows the locally stored best score and a back button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuRanking : MonoBehaviour 
{
	Vector3 scale; 
	private float originalWidth = 320; 
	private float originalHeight = 480; 
	public Texture2D fondoPrincipal;
	public GUIStyle estiloPuntos;
	public GUIStyle estiloPuntos2;
	public GUIStyle estiloPuntosGrandes;
	public GUIStyle estiloEnBlanco;
	public string textoEstadisticasDiarias;

	public string[] estadisticasDiarias = new string[11];
	public string[] nombre = new string[11];
	public string[] puntuacion = new string[11];


	
	void Start(){
		StartCoroutine(RecogerPuntuacionDiaria());
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	void OnGUI()
	{
		// Maps the 320x480 design to the real screen; for example, a 640x960 screen gives a scale
		// of 2 on both axes.
		scale.x = Screen.width/originalWidth; 
		scale.y = Screen.height/originalHeight;
		scale.z = 1; 

		//Establece la escala para los gui
		var svMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

		GUI.DrawTexture(new Rect(0,0,320,480),fondoPrincipal);

		if(GUI.Button (new Rect(255,415,55,55),string.Empty,estiloEnBlanco) || Input.GetKey(KeyCode.Escape)){
			Application.LoadLevel("MenuPrincipal");
		}



		// Index 0 is never filled, so row i reads entry i+1. Until the download finishes, those
		// entries are null and show as empty text.
		for(int i=0;i<10;i++){
			GUI.Label (new Rect(55,180+(i*22),50,30),string.Empty +(i+1),estiloPuntos);
			GUI.Label (new Rect(100,180+(i*22),150,30),string.Empty +nombre[i+1],estiloPuntos);
			GUI.Label (new Rect(215,180+(i*22),50,30),string.Empty +puntuacion[i+1],estiloPuntos2);
		}

		GUI.Label (new Rect (53,426,150,100),string.Empty + PlayerPrefs.GetInt("PuntuacionMasAlta"),estiloPuntosGrandes);


		//Reestablece la escala para los gui
		GUI.matrix = svMat;
	}
	


	
	IEnumerator RecogerPuntuacionDiaria(){
		
		WWW hs_get = new WWW("http://ranking.example/admin/Aplicaciones/balonmano.php?consulta=mejores");
		
		yield return hs_get;
		
		textoEstadisticasDiarias = string.Empty + hs_get.text;
		
		print (textoEstadisticasDiarias);
		
		estadisticasDiarias = textoEstadisticasDiarias.Split(new char[] {'-'});
		
		int k = 0;
		
		// Each slot takes the next pair, name first, then score. A short reply throws, which
		// blanks the slot and still advances k, so every later slot is blanked too.
		for(int i=1;i<nombre.Length;i++){
			try{
				puntuacion[i] = estadisticasDiarias[k+1];
				nombre[i] = estadisticasDiarias[k];
				k= k+2;
			}
			catch{
				nombre[i] = string.Empty;
				puntuacion[i] = string.Empty;
				k= k+2;
				print ("Fallo de lectura en el Ranking Diario ( i = " + i);
			}
			
		}
		
		Debug.Log("Datos recogidos de la base de datos");
		
	}
}
