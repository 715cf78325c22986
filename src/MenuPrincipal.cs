/*
 * Main menu drawn on a 400x640 layout scaled to the screen, with the background chosen by the
 * language stored in PlayerPrefs. The Play button shows a loading image briefly before switching
 * scenes. The other buttons open the ranking scene or an external store page, quit, or change the
 * stored language. The best score is shown at the bottom.
 */
using UnityEngine;

public class MenuPrincipal : MonoBehaviour
{
	public Texture2D fondoEnEs;
	public Texture2D fondoEnEn;
	private Vector3 scale;
	public Texture2D fondoCargando;
	private float originalWidth = 400;
	private float originalHeight = 640;
	private float tiempoCargando;
	public GUIStyle estiloTextos;
	public GUIStyle estiloEnBlanco;
	
	void OnGUI()
	{
		scale.x = Screen.width/originalWidth; // calculate hor scale
		scale.y = Screen.height/originalHeight; // calculate vert scale
		scale.z = 1;
		var svMat = GUI.matrix; // save current matrix
		// substitute matrix - only scale is altered from standard
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
		
		// GetInt returns 0 for a missing key, so Spanish is the default. Any value other than 0 or
		// 1 draws no background.
		if (PlayerPrefs.GetInt("IdiomaEscogido") == 0)
		{
			GUI.DrawTexture(new Rect(0, 0, 400, 640) , fondoEnEs);
		}
		else if (PlayerPrefs.GetInt("IdiomaEscogido") == 1)
		{
			GUI.DrawTexture(new Rect(0, 0, 400, 640) , fondoEnEn);
		}
		
		// Empezar Juego
		if (GUI.Button(new Rect(50, 190, 300, 65), "", estiloEnBlanco))
		{
			// The timer starts at 0.1, the loading image is drawn while it is above 0, and the
			// scene loads once it passes 0.2. This shows the image for at least one pass before
			// loading.
			tiempoCargando = 0.1f;
		}
		
		// Ranking
		if (GUI.Button(new Rect(50, 275, 300, 65), "", estiloEnBlanco))
		{
			Application.LoadLevel("MenuRanking");
		}
		
		// Más juegos
		if (GUI.Button(new Rect(50, 360, 300, 65), "", estiloEnBlanco))
		{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Developer");
		}
		
		// Salir
		if (GUI.Button(new Rect(50, 445, 300, 65), "", estiloEnBlanco))
		{
			Application.Quit();
		}
		

		
		// Botón Cambiar idioma a español
		if (GUI.Button(new Rect(230, 535, 70, 80), "", estiloEnBlanco))
		{
			PlayerPrefs.SetInt("IdiomaEscogido", 0);
		}
		
		// Botón Cambiar idiomo a inglés
		if (GUI.Button(new Rect(310, 535, 70, 80), "", estiloEnBlanco))
		{
			PlayerPrefs.SetInt("IdiomaEscogido", 1);
		}
		
		GUI.Label(new Rect(70, 570, 100, 40) , "" + PlayerPrefs.GetInt("PuntuacionMasAlta"), estiloTextos);
		
		if (tiempoCargando > 0)
		{
			GUI.DrawTexture(new Rect(0, 0, 400, 640) , fondoCargando);
			// OnGUI can run more than once per frame, and each pass adds deltaTime, so this timer
			// can run faster than real time.
			tiempoCargando += 1 * Time.deltaTime;
		}

		if (tiempoCargando > 0.2f)
		{
			Application.LoadLevel("EscenaJuego");
		}
		
		GUI.matrix = svMat; // restore matrix
	}
}
