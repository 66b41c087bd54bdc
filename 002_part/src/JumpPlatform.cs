using UnityEngine;

/// <summary>
/// While touched, eases the platform down from its start height by an amount picked from
/// Element.state.
/// </summary>
public class JumpPlatform : MonoBehaviour
{
	float origY;
	bool contact;
	
	void Start ()
	{
		contact = false;
		origY = this.transform.position.y;
	}
	
	void FixedUpdate ()
	{
		if (contact == true)
		{
			float newYPos = 0f;
			// Unlisted states leave the offset at 0, the same as air.
			switch (Element.state)
			{
				case ("air"):
				newYPos = 0;
				break;
				
				case ("ice"):
				newYPos = 1;
				break;
				
				case ("fire"):
				newYPos = 0.2f;
				break;
				
				case ("stone"):
				newYPos = 1.5f;
				break;
			}
			
			Vector3 newVec = new Vector3(transform.position.x, origY - newYPos, 0);
			// Moves 10% of the remaining gap per step: for stone, the first step drops 0.15. Z is
			// forced to 0.
			transform.position = Vector3.Lerp(transform.position, newVec, 0.1f);
		}
	}
	
	void OnCollisionEnter()
	{
		contact = true;
	}
	
	void OnCollisionExit()
	{
		contact = false;
	}
}
