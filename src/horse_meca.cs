using UnityEngine;

public class horse_meca : StateMachineBehaviour {

	public bool crie;
	public bool soufle;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		
		// Animated objects without a HorseSound component play nothing.
		if(animator.GetComponent<HorseSound>()){
			
			// Both flags may be set; each sound plays independently.
			if(crie)
				animator.GetComponent<HorseSound>().play_crie();
			
			if(soufle)
				animator.GetComponent<HorseSound>().play_soufle();
		}
	}
}
