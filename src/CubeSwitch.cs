using UnityEngine;

public class CubeSwitch : MonoBehaviour {

	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
	
	}

	/// <summary>
	/// SendMessageUpwards calls OpenDoor on this object and its parents; DontRequireReceiver means
	/// no error if none handles it.
	/// </summary>
	public void ActivateSwitch(){

		Destroy (GetComponent<BoxCollider>()); // Destruimos la caja de colisiones para permanecer en el sitio

		// Camios de posición del cubo. Mover hacia abajo por Z
		iTween.MoveBy(transform.Find("Mesh/interruptor").gameObject, new Vector3(0f, 0f, -0.2f), 4.5f);

		// Notificamos a la puerta que se ha activado el interruptor y que puede abrirse
		this.SendMessageUpwards ("OpenDoor", SendMessageOptions.DontRequireReceiver);

	}
}
