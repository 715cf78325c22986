/*
 * Turns a swipe into a shot on the ball it is attached to. A press records its start and restores
 * the starting yaw. Moving or holding the finger steers the yaw through CalcularLogica. Lifting it
 * more than a tenth of the screen above the start marks the touch finished, and
 * AplicarFuerzaLogica then pushes the ball once. After the push a timer shows a miss sign and, if
 * no goal was scored, costs a ball and resets the streak; it then asks ArbitroControl for a new
 * ball and destroys this one, or ends the game. Yaw stays within desvioMaximo degrees of its
 * start, and height is capped.
 */
using UnityEngine;

public class ControladorTouch : MonoBehaviour
{

	public float posTouchX;
	public float posTouchY;
	public float posTouchXIni;
	public float posTouchYIni;
	/// <summary>
	/// Uses 0 for untouched (touchSinIniciar), 1 for started and 2 for finished.
	/// </summary>
	public int touchActivo;
	private int touchIniciado = 1;
	private int touchFinalizado = 2;
	private int touchSinIniciar;
	public float efectoBalon = 0.06f;
	public bool fuerzaAplicada;
	public bool controlRebotes;
	public float savePosTouchX;
	public float savePosTouchY;
	private bool lanzamientoIniciado;
	private bool velocidadDerecha;
	private bool velocidadIzquierda;
	private bool velocidadArriba;
	private bool velocidadAbajo;
	public float fuerzaEnX;
	public float fuerzaEnY;
	public float fuerzaEnZ;
	public float renovarFuerzas;
	/// <summary>
	/// The limit in degrees, on either side of the starting yaw.
	/// </summary>
	private float desvioMaximo = 15;
	public float fuerVelX;
	public float fuerVelY;
	public float rotacionYIni;
	public float desvioRealMin;
	public float desvioRealMax;
	public float restarAnguloIzq;
	public float sumarAnguloDer;
	private GameObject objetoArbitro;
	private ArbitroControl controlArbitro;
	private ControladorRebotes controladorRebotes;
	public float tiempoVida;
	public GameObject cartelMiss;
	
	void Start()
	{
		// This is the yaw ArbitroControl gave the ball at spawn. Steering and clamping are
		// measured from it.
		rotacionYIni = gameObject.transform.rotation.eulerAngles.y;
		desvioRealMin = rotacionYIni - desvioMaximo;
		desvioRealMax = rotacionYIni + desvioMaximo;
		objetoArbitro = GameObject.Find("ArbitroControl");
		controlArbitro = objetoArbitro.GetComponent<ArbitroControl>();
		controladorRebotes = gameObject.GetComponent<ControladorRebotes>();
	}
	
	// Update is called once per frame
	void Update()
	{
		foreach (Touch toque in Input.touches)
		{
			if (toque.phase == TouchPhase.Began)
			{
				posTouchXIni = toque.position.x;
				posTouchYIni = toque.position.y;
				
				lanzamientoIniciado = false;
				
				// Each new press undoes earlier steering, so the aim is always relative to the
				// spawn direction.
				gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.eulerAngles.x, rotacionYIni,
				                                                 gameObject.transform.rotation.eulerAngles.z);
			}
			
			if ((toque.phase == TouchPhase.Moved && !fuerzaAplicada) || 
			    (toque.phase == TouchPhase.Stationary && !fuerzaAplicada))
			{
				posTouchX = toque.position.x;
				posTouchY = toque.position.y;
				TouchActivo();
			}
			else if ((toque.phase == TouchPhase.Moved && fuerzaAplicada) ||
			         (toque.phase == TouchPhase.Stationary && fuerzaAplicada))
			{
				posTouchX = toque.position.x;
				posTouchY = toque.position.y;
				AplicarFuerzaEfecto();
			}
			else
			{
				// Si levantar el dedo, activar el lanzamiento
				if (posTouchYIni < toque.position.y - Screen.height / 10f && toque.phase == TouchPhase.Ended)
				{
					TouchDesactivado();
				}
				
				float fuerzaFisicaX = 0; // fuerza física de empuje a lo largo del eje X
				float fuerzaFisicaY = -23; // fuerza física de empuje a lo largo del eje Y
				float fuerzaFisicaZ = 0;
				rigidbody.AddRelativeForce(fuerzaFisicaX, fuerzaFisicaY, fuerzaFisicaZ);// hace que se aplique la fuerza
			}
		}
		
		
		
		// Steering happens only before the push. A finished touch triggers the push once, because
		// AplicarFuerzaLogica sets fuerzaAplicada.
		if (touchActivo == touchIniciado)
		{
			if (!fuerzaAplicada)
			{
				CalcularLogica();
			}
		}
		else if (touchActivo == touchFinalizado && !fuerzaAplicada)
		{
			AplicarFuerzaLogica();
		}
		
		if (fuerzaAplicada)
		{
			// Counts seconds since the push.
			tiempoVida += 1f * Time.deltaTime;
			
			if (tiempoVida > 0.75f && !controladorRebotes.golMarcado)
			{
				// Looking the sign up by name keeps one sign at a time while the timer is between
				// 0.75 and 1.5 seconds.
				if (!GameObject.Find("objetoInvocado"))
				{
					GameObject cartelFallo = (GameObject)Instantiate(cartelMiss);
					cartelFallo.gameObject.name = "objetoInvocado";
					Destroy(cartelFallo,1f);
				}
			}
			
			// From 1.5 seconds on this runs every frame. With balls left, the ball is destroyed at
			// once; with none, GameOver keeps being called, and ArbitroControl ignores the
			// repeats.
			if (tiempoVida > 1.5f)
			{
				if (!controladorRebotes.golMarcado)
				{
					// The guard keeps the count from going below zero.
					if (controlArbitro.balonesDisponibles > 0)
					{
						controlArbitro.balonesDisponibles--;
					}
					
					controlArbitro.golesSeguidos = 0;
					controlArbitro.golesSeguidosPuntuacion = 0;
				}
				
				if (controlArbitro.balonesDisponibles > 0)
				{
					controlArbitro.numeroInvocacion = 1;
					Destroy(gameObject);
				}
				else
				{
					controlArbitro.GameOver();
				}
			}
		}
		
		// Desvio Angular de la trayectoria del balón
		if (Mathf.DeltaAngle(rotacionYIni, gameObject.transform.rotation.eulerAngles.y) < -desvioMaximo)
		{
			// DeltaAngle handles the wrap at 360. Starting at 350, a yaw of 10 reads as +20, and
			// the limit of 365 minus 0.1 becomes 364.9, which Euler treats as 4.9 degrees.
			gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.eulerAngles.x, desvioRealMin + 0.1f, 
			                                                 gameObject.transform.rotation.eulerAngles.z);
		}
		if (Mathf.DeltaAngle(rotacionYIni, gameObject.transform.rotation.eulerAngles.y) > desvioMaximo)
		{
			gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.eulerAngles.x, desvioRealMax - 0.1f,
			                                                 gameObject.transform.rotation.eulerAngles.z);
		}
		
		// Eliminar la altura que pueda alcanzar el balón
		if (transform.position.y > 3.515047f)
		{
			// Dropping the ball 0.4 below the limit keeps it from being clamped again on the next
			// frame.
			transform.position = new Vector3(transform.position.x, 3.115047f, transform.position.z);
		}
	}
	
	
	void TouchActivo()
	{
		// Once the touch is finished (2), further movement cannot set it back to started.
		fuerzaAplicada = false;
		
		if (touchActivo != touchFinalizado)
		{
			
		
		touchActivo = touchIniciado;
		}
	}
	
	void TouchDesactivado()
	{
		touchActivo = touchFinalizado;
	}
	
	public void ReiniciarBalon()
	{
		// In state 0 neither branch of the touch-state check in Update acts, so the ball waits for
		// a fresh swipe.
		touchActivo = touchSinIniciar;
		fuerzaAplicada = false;
		controlRebotes = false;
		lanzamientoIniciado = false;
		velocidadDerecha = false;
		velocidadIzquierda = false;
		velocidadArriba = false;
		velocidadAbajo = false;
	}
	
	void CalcularLogica()
	{
		// The first steering frame stores the anchor point that later frames compare against.
		if (!lanzamientoIniciado)
		{
			savePosTouchX = posTouchX;
			savePosTouchY = posTouchY;
			lanzamientoIniciado = true;
			renovarFuerzas = 0;
			fuerVelX = 0;
		}
		
		if (lanzamientoIniciado)
		{
			//Calcular Velocidades
			if (posTouchY > savePosTouchY)
			{
				velocidadArriba = true;
				velocidadAbajo = false;
			}
			else if (posTouchY < savePosTouchY)
			{
				velocidadArriba = false;
				velocidadAbajo = true;
			}
			else if (posTouchY == savePosTouchY)
			{
				velocidadArriba = false;
				velocidadAbajo = false;
			}
			
			fuerVelX = -savePosTouchX + posTouchX;
			
			

			// A finger 50 pixels right of the anchor on a 400-pixel-wide screen gives
			// 50*400/100=200, then 200*15/100*0.8=24, then 24/6=4 degrees. The same swipe steers
			// more on wider screens.
			float desvioAngularCalculado = fuerVelX * Screen.width / 100;
			float desvioAngularReal = desvioAngularCalculado * desvioMaximo / 100 * 0.8f;
			desvioAngularReal = desvioAngularReal / 6;
			
			if (Mathf.DeltaAngle(rotacionYIni, transform.rotation.eulerAngles.y) <= -desvioMaximo)
			{
				transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, desvioRealMin, 
				                                      transform.rotation.eulerAngles.z);
			}
			else if (Mathf.DeltaAngle(rotacionYIni, transform.rotation.eulerAngles.y) >= desvioMaximo)
			{
				transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, desvioRealMax, 
				                                      transform.rotation.eulerAngles.z);
			}
			
			// Yaw is set from the start angle, not added to the current one, so it follows the
			// finger's total offset. Update clamps it afterwards.
			gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.eulerAngles.x, rotacionYIni + desvioAngularReal, 
			                                                 gameObject.transform.rotation.eulerAngles.z);
			

		}
	}
	
	void AplicarFuerzaLogica()
	{
		if (!fuerzaAplicada)
		{	
			fuerzaEnX = 0;
			fuerzaEnY = 0;
			fuerzaEnZ = 0;
			// Subtracting a negative adds, so this is (height+y)/height. On a 1280-pixel screen
			// with the finger at y=700 this gives 1.547, times 3.1 is 4.795. That is above 640 but
			// not above 853, so it becomes 8.632 plus 80 extra, and the upward force is
			// 180*8.632+80, about 1634.
			fuerzaEnY = (Screen.height -  -posTouchY) / Screen.height;
			fuerzaEnY = fuerzaEnY * 3.1f;
			
			float extraFuerzaY = 0;
			
			if (posTouchY > Screen.height / 1.5)
			{
				fuerzaEnY = fuerzaEnY * 1.8f;
				extraFuerzaY += 100f;
			}
			else if (posTouchY > Screen.height / 2)
			{
				fuerzaEnY = fuerzaEnY * 1.8f;
				extraFuerzaY += 80f;
			}
			else if (posTouchY > Screen.height / 2.5)
			{
				fuerzaEnY = fuerzaEnY * 1.8f;
				extraFuerzaY += 50f;
			}
			else if (posTouchY > Screen.height / 3)
			{
				fuerzaEnY = fuerzaEnY * 1.8f;
				extraFuerzaY += 30f;
			}
			
			// A swipe that began in the lower half of the screen adds 50 to the forward force.
			if (savePosTouchY < Screen.height / 2)
			{
				fuerzaEnZ += 50;
			}
			
			float fuerzaFisicaX = 0; // fuerza física de empuje a lo largo del eje X
			float fuerzaFisicaY = 180 * fuerzaEnY + extraFuerzaY; 
			float fuerzaFisicaZ = 12000 + fuerzaEnZ;
			rigidbody.AddRelativeForce(fuerzaFisicaX, fuerzaFisicaY, fuerzaFisicaZ);
			// Setting the flag blocks a second push and starts the lifetime timer in Update.
			fuerzaAplicada = true;
			
		}
	}
	
	void AplicarFuerzaEfecto()
	{
		// Swipe offsets from the anchor are resampled every 0.05 seconds. efectoBalon grows by 1.5
		// per second until it passes 10.
		if (renovarFuerzas >= 0.05f)
		{
			fuerVelX = -savePosTouchX + posTouchX;
			fuerVelY = -savePosTouchY + posTouchY;
			renovarFuerzas = 0;
		}
		
		if (efectoBalon < 10f)
		{
			efectoBalon += 1.5f * Time.deltaTime;
		}
		
		renovarFuerzas += 1f * Time.deltaTime;
	}
}
