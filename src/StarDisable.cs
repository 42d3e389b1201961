/*
 * Offers one public method that deactivates the GameObject this component is on.
 */
using UnityEngine;

public class StarDisable : MonoBehaviour
{
	public void StarDeactive()
	{
		gameObject.SetActive(false);
	}
}
