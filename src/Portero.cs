/*
 * Drives the goalkeeper's animation as a small state machine. Start registers six clips under
 * fixed names. LanzarPortero moves the keeper sideways and picks a dive state. Each Update plays
 * the clip for the current state; for a dive it then switches at once to EstadoNulo, so the
 * one-shot clip starts only once. After half a second with no clip playing, the state returns to
 * Quieto.
 */
using UnityEngine;

	
public class Portero : MonoBehaviour
{

	public enum estado
	{
		Quieto = 0,
		LanzarseDerechaBajo = 1,
		LanzarseDerechaAlto = 2,
		LanzarseIzquierdaBajo = 3,
		LanzarseIzquierdaAlto = 4,
		ParadaFrontal = 5,
		EstadoNulo = 999
	}
	
	private float tiempoDeAnimacion;
	public int estadoActual;
	/// <summary>
	/// Clip order must match the enum values 0 to 5, since Start registers them by index.
	/// </summary>
	public AnimationClip[] animaciones = new AnimationClip[6];
	
	void Start ()
	{
		estadoActual = (int)estado.Quieto;
		animation.Stop();
		
		animation.AddClip(animaciones[0], "animacionQuieto");
		animation.AddClip(animaciones[1], "animacionLanzarseDerechaBajo");
		animation.AddClip(animaciones[2], "animacionLanzarseDerechaAlto");
		animation.AddClip(animaciones[3], "animacionLanzarseIzquierdaBajo");
		animation.AddClip(animaciones[4], "animacionLanzarseIzquierdaAlto");
		animation.AddClip(animaciones[5], "animacionParadaFrontal");
	}
	
	void Update()
	{
		ActualizarAnimaciones();
		
		// The idle timer runs only while nothing plays; it is reset whenever a clip is playing.
		if (!animation.isPlaying)
		{
			tiempoDeAnimacion += 1 * Time.deltaTime;
			
			if (tiempoDeAnimacion >= 0.5f)
			{
				estadoActual = (int)estado.Quieto;
			}
		}
		else
		{
			tiempoDeAnimacion = 0;
		}
	}
	
	/// <summary>
	/// lejania 0 is a front save at x=0, while 1 and 2 use fixed side offsets. direccion 1 mirrors
	/// X, and altura 0 is low, 1 is high. For example, (0,2,1) moves the keeper to x=2.240015 and
	/// starts the high left dive. Other lejania values only set x to 0 and keep the state.
	/// </summary>
	public void LanzarPortero(int direccion , int lejania, int altura)
	{
		float posicionInicialX = 0;
		
		if (lejania == 1)
		{
			posicionInicialX = 1.136714f;
		}
		
		else if (lejania == 2)
		{
			posicionInicialX = 2.240015f;
		}
		
		if (direccion == 1)
		{
			posicionInicialX = -posicionInicialX;
		}
		
		gameObject.transform.position = new Vector3(posicionInicialX, transform.position.y, transform.position.z);
		
		if (lejania == 0)
		{
			estadoActual = (int)estado.ParadaFrontal;
		}
		else if (lejania == 1 || lejania == 2)
		{
			if (altura == 0)
			{
				if (direccion == 0)
				{
					estadoActual = (int)estado.LanzarseIzquierdaBajo;
				}
				else if (direccion == 1)
				{
					estadoActual = (int)estado.LanzarseDerechaBajo;
				}
			}
			else if (altura == 1)
			{
				if (direccion == 0)
				{
					estadoActual = (int)estado.LanzarseIzquierdaAlto;
				}
				else if (direccion == 1)
				{
					estadoActual = (int)estado.LanzarseDerechaAlto;
				}
			}
		}
	}

	
	void ActualizarAnimaciones()
	{
		
		if (estadoActual == (int)estado.Quieto)
		{
			// Play runs every frame in this state, and Loop keeps the idle clip cycling.
			animation.Play("animacionQuieto");
			animation.wrapMode = WrapMode.Loop;
		}
		else if (estadoActual == (int)estado.LanzarseDerechaBajo)
		{
			animation.Play("animacionLanzarseDerechaBajo");
			animation.wrapMode = WrapMode.Once;
			// EstadoNulo matches no branch, so the dive clip plays through without being
			// restarted.
			estadoActual = (int)estado.EstadoNulo;
		}
		else if (estadoActual == (int)estado.LanzarseDerechaAlto)
		{
			animation.Play("animacionLanzarseDerechaAlto");
			animation.wrapMode = WrapMode.Once;
			estadoActual = (int)estado.EstadoNulo;
		}
		else if (estadoActual == (int)estado.LanzarseIzquierdaBajo)
		{
			animation.Play("animacionLanzarseIzquierdaBajo");
			animation.wrapMode = WrapMode.Once;
			estadoActual = (int)estado.EstadoNulo;
		}
		else if (estadoActual == (int)estado.LanzarseIzquierdaAlto)
		{
			animation.Play("animacionLanzarseIzquierdaAlto");
			animation.wrapMode = WrapMode.Once;
			estadoActual = (int)estado.EstadoNulo;
		}
		else if (estadoActual == (int)estado.ParadaFrontal)
		{
			animation.Play("animacionParadaFrontal");
			animation.wrapMode = WrapMode.Once;
			estadoActual = (int)estado.EstadoNulo;
		}
		
		
	}
}
