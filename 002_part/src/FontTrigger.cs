using UnityEngine;

/// <summary>
/// On first trigger entry, hands rate and destroyX to a new MoveWithCamera on frontTarget, then
/// deletes itself so it fires once.
/// </summary>
public class FontTrigger : MonoBehaviour
{
	public GameObject frontTarget;
	public float rate = -1.4f;
	public float destroyX = 40;
	
	void OnTriggerEnter()
	{
		MoveWithCamera MWC = frontTarget.AddComponent("MoveWithCamera") as MoveWithCamera;
		MWC.rate = this.rate;
		MWC.destroyX = this.destroyX;
		Destroy(this.gameObject);
	}
}
