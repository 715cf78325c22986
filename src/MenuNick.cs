using UnityEngine;

public class MenuNick : MonoBehaviour
{
	public Texture2D fondoPrincipal;
	public GUIStyle estiloEnBlanco;
	public GUIStyle estiloPuntos;
	public string nickJugador;
	private Vector3 scale;
	private float originalWidth = 400;
	private float originalHeight = 640;
	
	void OnGUI()
	{
		scale.x = Screen.width/originalWidth; // calculate hor scale
		scale.y = Screen.height/originalHeight; // calculate vert scale
		scale.z = 1;
		var svMat = GUI.matrix; // save current matrix
		// substitute matrix - only scale is altered from standard
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
		
		GUI.DrawTexture(new Rect(0, 0, 400, 640) , fondoPrincipal);
		nickJugador = GUI.TextField(new Rect(61, 313, 280, 60), nickJugador, 25, estiloPuntos);
		
		if (GUI.Button(new Rect(50, 420, 300, 70), "", estiloEnBlanco) && nickJugador != "")
		{
			PlayerPrefs.SetString("NickJugador", nickJugador);
			
			Application.LoadLevel("MenuPrincipal");
		}
		
		GUI.matrix = svMat; // restore matrix
	}
}
