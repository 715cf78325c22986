/*
 * Scores the ball when its trigger enters one of three goal zones, and tracks which AI plane it
 * has crossed. Start finds the ArbitroControl and Portero objects by name, and the method writes
 * straight into the referee's public counters. golMarcado lets only the first goal zone count for
 * this ball; ControladorTouch reads it to decide whether the shot missed. balonColisionadoIA lets
 * only the first AI plane act until the plane named PlanoIAFinalColision clears it.
 */
using UnityEngine;

public class ControladorRebotes : MonoBehaviour
{
	private ControladorTouch controladorTouch;
	public GameObject objetoArbitro;
	private ArbitroControl arbitroControl;
	public GameObject objetoPortero;
	private Portero controlPortero;
	private bool balonColisionadoIA;
	public bool golMarcado;
	public GameObject puntuacion10;
	public GameObject puntuacion30;
	public GameObject puntuacion50;
	
	
	void Start()
	{
		controladorTouch = gameObject.GetComponent<ControladorTouch>();
		objetoArbitro = GameObject.Find("ArbitroControl");
		arbitroControl = objetoArbitro.GetComponent<ArbitroControl>();
		objetoPortero = GameObject.Find("Portero");
		// The Portero lookup is optional here; controlPortero stays null when no object has that
		// name.
		if (objetoPortero != null)
		{
			controlPortero = objetoPortero.GetComponent<Portero>();
		}
	}
	
	void Update ()
	{
		
	}
	
	void OnCollisionEnter(Collision collision)
	{

	}
	
	void OnCollisionStay(Collision collisionInfo)
	{
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == "PorteriaGol10" && !golMarcado)
		{
			// The streak multiplies the points. With golesSeguidos at 2, this zone adds 10*3=30,
			// and the streak then becomes 3.
			arbitroControl.puntuacionTotal += 10 * (arbitroControl.golesSeguidos + 1);
			arbitroControl.golesSeguidos++;
			arbitroControl.golesSeguidosPuntuacion++;
			
			// Every fifth goal in a row grants one extra ball and resets only this counter, while
			// golesSeguidos keeps growing for the multiplier.
			if (arbitroControl.golesSeguidosPuntuacion >= 5)
			{
				arbitroControl.balonesDisponibles += 1;
				arbitroControl.golesSeguidosPuntuacion = 0;
			}
			
			GameObject gol = (GameObject)Instantiate(puntuacion10);
			// The points popup is removed after one second.
			Destroy(gol,1f);
			
			// Setting this flag skips the other goal checks in this call and in later triggers, so
			// a ball scores at most once.
			golMarcado = true;
		}
		
		if (other.gameObject.name == "PorteriaGol30" && !golMarcado)
		{
			arbitroControl.puntuacionTotal += 30 * (arbitroControl.golesSeguidos + 1);
			arbitroControl.golesSeguidos++;
			arbitroControl.golesSeguidosPuntuacion++;
			
			if (arbitroControl.golesSeguidosPuntuacion >= 5)
			{
				arbitroControl.balonesDisponibles += 1;
				arbitroControl.golesSeguidosPuntuacion = 0;
			}
			
			GameObject gol1 = (GameObject)Instantiate(puntuacion30);
			Destroy(gol1,1f);
			
			golMarcado = true;
		}
		
		if (other.gameObject.name == "PorteriaGol50" && !golMarcado)
		{
			arbitroControl.puntuacionTotal += 50 * (arbitroControl.golesSeguidos + 1);
			arbitroControl.golesSeguidos++;
			arbitroControl.golesSeguidosPuntuacion++;
			
			if (arbitroControl.golesSeguidosPuntuacion >= 5)
			{
				arbitroControl.balonesDisponibles += 1;
				arbitroControl.golesSeguidosPuntuacion = 0;
			}
			
			GameObject gol2 = (GameObject)Instantiate(puntuacion50);
			Destroy(gol2,1f);
			
			golMarcado = true;
		}
		
		if (other.gameObject.name == "PlanoIA1" && !balonColisionadoIA)
		{
			print ("Activado Plano 1");
			balonColisionadoIA = true;
		}
		
		if (other.gameObject.name == "PlanoIA1_1" && !balonColisionadoIA)
		{
			print ("Activado Plano 1_1");
			balonColisionadoIA = true;
		}
		
		if (other.gameObject.name == "PlanoIA2" && !balonColisionadoIA)
		{
			print ("Activado Plano 2");
			balonColisionadoIA = true;
		}
		
		if (other.gameObject.name == "PlanoIA2_2" && !balonColisionadoIA)
		{
			// This is the only plane that moves the keeper. Direction 1, distance 1 and low height
			// place it at x=-1.136714 and start the low right dive.
			controlPortero.LanzarPortero(1, 1, 0);
			print ("Activado Plano 2_2");
			balonColisionadoIA = true;
		}
		
		
		if (other.gameObject.name == "PlanoIA3" && !balonColisionadoIA)
		{
			print ("Activado Plano 3");
			balonColisionadoIA = true;
		}
		
		if (other.gameObject.name == "PlanoIA3_3" && !balonColisionadoIA)
		{
			print ("Activado Plano 3_3");
			balonColisionadoIA = true;
		}
		
		
		if (other.gameObject.name == "PlanoIA4" && !balonColisionadoIA)
		{
			print ("Activado Plano 4");
			balonColisionadoIA = true;
		}
		
		if (other.gameObject.name == "PlanoIA4_4" && !balonColisionadoIA)
		{
			print ("Activado Plano 4_4");
			balonColisionadoIA = true;
		}
		
		if (other.gameObject.name == "PlanoIAFinal" && !balonColisionadoIA)
		{
			print ("Activado Plano Final");
			balonColisionadoIA = true;
		}
		
		// This plane re-arms the plane checks without looking at the flag, so the next plane
		// entered acts again.
		if (other.gameObject.name == "PlanoIAFinalColision")
		{
			balonColisionadoIA = false;
		}
	}
}
