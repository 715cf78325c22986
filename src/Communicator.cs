using UnityEngine;

public class Communicator : MonoBehaviour
{



	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public static string nameCPU;
	public static string namePlayer;

	void Awake ()
	{
		// Keeps this object alive across scene loads, alongside the static names.
		DontDestroyOnLoad (this);
	}
}
