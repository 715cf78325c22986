/*
 * Runs one round of the shooting game. Whenever numeroInvocacion is nonzero, Update spawns a ball
 * at a random spot and aims both the ball and the main camera at the object named PuntoReferencia.
 * It then clears the flag, so each request spawns one ball. Other scripts change the public score,
 * streak and ball counters and call GameOver. OnGUI draws those counters on a 400x640 layout
 * scaled to the screen, plus a game-over panel with restart and exit buttons. GameOver acts once:
 * it sends the score off and keeps the best score in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class ArbitroControl : MonoBehaviour
{
	/// <summary>
	/// Starts at 1 so the first Update spawns a ball. The ball script sets it back to 1 to ask for
	/// the next one.
	/// </summary>
	public int numeroInvocacion = 1;
	public int balonesDisponibles = 5;
	private Vector3 scale;
	private float originalWidth = 400;
	private float originalHeight = 640;
	public GUIStyle estiloTextos;
	public GUIStyle estiloTextosPeq;
	public GUIStyle estiloEnBlanco;
	public Texture2D fondoGameOver;
	public GameObject balon;
	public GameObject camaraPricipal;
	public int golesSeguidos;
	public int golesSeguidosPuntuacion;
	public int puntuacionTotal;
	public Texture2D texturaPuntuacion;
	public Texture2D texturaGoles;
	public bool gameOver;
	public string textoRank;
	
	
	void Update()
	{
		if (numeroInvocacion != 0)
		{
			InvocarPelota(numeroInvocacion);
		}
	}
	
	void InvocarPelota(int numeroInvocacionPelota)
	{
		GameObject objetoReferencia = GameObject.Find("PuntoReferencia");
		
		// X falls between about -10.85 and 9.85, and Z falls between 0 and 12.55, all at a fixed
		// height.
		float randomZ = Random.Range(0f, 12.54982f);
		float randomX = Random.Range(0f, 20.69084f) - 10.84542f;
		
		GameObject invocarBalon = (GameObject)Instantiate(balon, new Vector3(randomX, 1.089657f, randomZ), 
			Quaternion.identity);
		
		invocarBalon.transform.LookAt(objetoReferencia.transform);
		
		
		// Both branches move the camera 1.5 times as far from the centre as the ball; a ball at
		// x=4 puts the camera at x=6.
		if (randomX > 0)
		{
			randomX = randomX + (randomX/2f);
		}
		else
		{
			randomX = randomX + (randomX/2f);
		}

		
		// The camera sits 8 units behind the ball in Z, at a fixed height. Resetting the rotation
		// before LookAt leaves no roll from the previous ball.
		camaraPricipal.transform.position = new Vector3(randomX, 3.88989f, randomZ - 8);
		camaraPricipal.transform.rotation = Quaternion.identity;
		camaraPricipal.transform.LookAt(objetoReferencia.transform);
		
		
		
		// Clearing the request here keeps Update from spawning a new ball every frame.
		numeroInvocacion = 0;
	}
	
	void OnGUI()
	{
		// Every Rect below is in 400x640 units. On an 800x1280 screen both scales are 2, so a Rect
		// at x=250 is drawn at pixel 500.
		scale.x = Screen.width/originalWidth; // calculate hor scale
		scale.y = Screen.height/originalHeight; // calculate vert scale
		scale.z = 1;
		var svMat = GUI.matrix; // save current matrix
		// substitute matrix - only scale is altered from standard
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
		
		GUI.DrawTexture(new Rect(-30, 10, 170, 65) , texturaPuntuacion);
		GUI.DrawTexture(new Rect(250, 10, 140, 65) , texturaGoles);
		
		GUI.Label(new Rect(22, 29, 170, 65), "P: " + puntuacionTotal, estiloTextosPeq);
		GUI.Label(new Rect(280, 29, 140, 65), "B: " + balonesDisponibles, estiloTextosPeq);
		
		if (gameOver)
		{
			GUI.DrawTexture(new Rect(0, 0, 400, 640) , fondoGameOver);
			GUI.Label(new Rect(150, 205, 100, 100), "" + puntuacionTotal, estiloTextos);
			GUI.Label(new Rect(150, 305, 100, 100), "" + PlayerPrefs.GetInt("PuntuacionMasAlta"), estiloTextos);
			
			// Boton reiniciar
			if (GUI.Button(new Rect(110, 410, 178, 55), "", estiloEnBlanco))
			{
				Application.LoadLevel(Application.loadedLevel);
			}
			
			// Boton salir
			if (GUI.Button(new Rect(110, 470, 178, 55), "", estiloEnBlanco))
			{
				Application.LoadLevel("MenuPrincipal");
			}
		}
		
		// Restoring the matrix keeps the scale from leaking into GUI code that runs later.
		GUI.matrix = svMat; // restore matrix
	}
	
	public void GameOver()
	{
		// The ball script calls this every frame once its timer runs out with no balls left. This
		// flag limits the upload and the record update to the first call.
		if (!gameOver)
		{
			StartCoroutine(MandarInfoPuntuacion());
			
			// GetInt returns 0 for a missing key, so the first positive score becomes the record.
			if (PlayerPrefs.GetInt("PuntuacionMasAlta") < puntuacionTotal)
			{
				PlayerPrefs.SetInt("PuntuacionMasAlta",puntuacionTotal);
			}
			
			print ("Juego Game Over");
			gameOver = true;
		}
	}
	
	IEnumerator MandarInfoPuntuacion()
	{
		WWW hs_get = new WWW("http://scores.example/admin/Aplicaciones/balonmano.php?" +
		                     "nombreJugador=" + WWW.EscapeURL(PlayerPrefs.GetString("NickJugador")) + 
		                     "&puntuacionJugador=" + puntuacionTotal + 
		                     "&idUnico=" + SystemInfo.deviceUniqueIdentifier);

		
		// Yielding waits for the request to finish. textoRank then holds the response body.
		yield return hs_get;
		
		textoRank = "" + hs_get.text;
		Debug.Log ("Datos subidos a la base de datos");
	}
}
