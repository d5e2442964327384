using UnityEngine;

public class HospitalPatientScript : MonoBehaviour {
	SkinnedMeshRenderer skinnedMeshRenderer;	//general reference for patient mesh
	public GameObject Leaderboard;
	Leaderboard leaderboard;

	/* Conditions */
	public bool leftHand;
	public bool rightHand;
	public bool leftLeg;
	public bool rightLeg;
	public GameObject leftLegSupport;
	public GameObject rightLegSupport;

	/* Factors that affect the Various Outcomes of an Accident */
	public float severity;

	/* Tallying Score */
	public int crashDamageResult;

	void Awake(){
		skinnedMeshRenderer = this.GetComponent<SkinnedMeshRenderer>();
		leaderboard=Leaderboard.GetComponent<Leaderboard>();
	}

	void Start () {
		/* Naively divides the accident severity to influence the likelihood
		 * of certain conditions during an accident */
		severity=gameManagerSingleton.Instance.accidentSeverity/400f;

		/* Calculate Damage to Each Part */
		if (Random.value<severity){
			leftHand=true;
			// Each injury lowers the chance of the next one by 0.05.
			severity-=0.05f;
			crashDamageResult++;
			leaderboard.brokenHands+=1;
		}
		if (Random.value<severity){
			rightHand=true;
			severity-=0.05f;
			crashDamageResult++;
			leaderboard.brokenHands+=1;
		}
		// Legs get an extra 0.05, so a leg can still break when severity is zero or below.
		if (Random.value<0.05f+severity){
			leftLeg=true;
			severity-=0.05f;
			crashDamageResult++;
			leaderboard.brokenLegs+=1;
		}
		if (Random.value<0.05f+severity){
			rightLeg=true;
			// The right leg is checked last, so severity is not lowered here.
			crashDamageResult++;
			leaderboard.brokenLegs+=1;
		}

		/* Send the results of the accident to the various popups */
		leaderboard.crashPopUpDelay=crashDamageResult;

		/* Alter the X-Ray image according to the pervasiveness of damage */
		if (leftHand){
			skinnedMeshRenderer.SetBlendShapeWeight (0, 100f);
		}
		if (rightHand){
			skinnedMeshRenderer.SetBlendShapeWeight (1, 100f);
		}
		if (leftLeg){
			skinnedMeshRenderer.SetBlendShapeWeight (2, 100f);
			leftLegSupport.SetActive (true);
		} else {
			leftLegSupport.SetActive (false);
		}
		if (rightLeg){
			skinnedMeshRenderer.SetBlendShapeWeight (3, 100f);
			rightLegSupport.SetActive (true);
		} else {
			rightLegSupport.SetActive (false);
		}
	}
}
