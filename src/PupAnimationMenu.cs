/*
 * Plays either a looping idle clip or a held dive clip on the attached Animation, chosen by
 * pupAnimationType; Awake sets each clip's speed and wrap mode before Start cross-fades into it.
 */
using UnityEngine;


public class PupAnimationMenu : MonoBehaviour
{
    private Animation pupAnimation;
    public pupAnim pupAnimationType;

    void Awake()
    {
        pupAnimation = GetComponent<Animation>();

        // set the idle animation 
        pupAnimation["idle"].speed = 3;
        pupAnimation["idle"].wrapMode = WrapMode.Loop;

        // set the dive animation
        pupAnimation["dive"].speed = 1;
        // ClampForever holds the dive on its last frame instead of looping back.
        pupAnimation["dive"].wrapMode = WrapMode.ClampForever;
    }

	// Use this for initialization
	void Start () {
	    switch(pupAnimationType)
	    {
	        case pupAnim.IDLE:
	            pupAnimation.CrossFade("idle");
	            break;
	        case pupAnim.DIVE:
	            pupAnimation.CrossFade("dive");
	            break;
	        default:
	            pupAnimation.CrossFade("idle");
	            break;
	    }
	}

}
