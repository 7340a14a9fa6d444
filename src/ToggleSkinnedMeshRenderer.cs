/*
 * On entering an animator state, shows or hides the animator object's SkinnedMeshRenderer
 * according to active, caching the component after its first lookup.
 */
using UnityEngine;

public class ToggleSkinnedMeshRenderer : StateMachineBehaviour {
	public bool active;
	private SkinnedMeshRenderer skinnedMeshRenderer;
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if (skinnedMeshRenderer == null){
			skinnedMeshRenderer = animator.GetComponent<SkinnedMeshRenderer>();
		}
		if (skinnedMeshRenderer != null){
			skinnedMeshRenderer.enabled = active;
		}
	}
}
