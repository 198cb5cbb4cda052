/*
 * Holds mouse input and the character palette off until the intro camera animation hands over:
 * StartPressed fires the "startpressed" trigger on both animators, and ApplyRootMotion turns on
 * root motion, input and the palette.
 */
using UnityEngine;
using Library;

public class CameraAnimationHandler : MonoBehaviour
{
    private Animator animator;
    public Animator ButtonAnimator;
    public GameObject CharacterPallete;
    void Start()
    {
        animator = GetComponent<Animator>();
        Application.targetFrameRate = 60;

        MouseEventsDispatcher.setActive(false);

        CharacterPallete.SetActive(false);
    }

    public void StartPressed()
    {
        animator.SetTrigger("startpressed");
        ButtonAnimator.SetTrigger("startpressed");
    }

    public void ApplyRootMotion()
    {
        animator.applyRootMotion = true;
        MouseEventsDispatcher.setActive(true);

        CharacterPallete.SetActive(true);
    }
}
