/*
 * Drives a cannon prop through one shot. GetReady moves the rig onto a target transform and slides
 * the cannon in along inCurve, and the end of that slide calls Fire. Fire sets the ball moving
 * along cannonBallPoint's forward for distanceTravel, and when the ball arrives GetBack slides the
 * cannon out along outCurve and hides it. isFired is the state callers poll: GetReady clears it
 * and Fire sets it.
 */
using System.Collections;
using UnityEngine;

public class PirateCannon : MonoBehaviour
{
    public Transform cannon;
    public Transform cannonBall;
    public Animator CannonAnimator;
    public Transform cannonBallPoint;
    public float distanceTravel;
    public ParticleSystem smokeParticles;
    public ParticleSystem fireParticles;
    public AnimationCurve inCurve;
    public AnimationCurve outCurve;
    public float moveTime;
    public bool isFired = false;
    private Transform target;

    public void GetReady(Transform target)
    {
        isFired = false;
        this.target = target;
        transform.position = target.position;
        transform.rotation = target.rotation;
        cannon.localPosition = Vector3.left * 5;
        cannon.gameObject.SetActive(true);
        CannonAnimator.SetTrigger("In");
        smokeParticles.Play();
        StartCoroutine(MoveCannon(Vector3.right * 5, Vector3.zero, inCurve, true));
    }

    public void Fire()
    {
        CannonAnimator.SetTrigger("Fire");
        cannonBall.gameObject.SetActive(true);
        fireParticles.Play();
        StartCoroutine(FireBall());
        CameraScenematic.instance.ShakeCameraFor(4f, .2f);
        isFired = true;
    }

    public void GetBack()
    {
        CannonAnimator.SetTrigger("Out");
        StartCoroutine(MoveCannon(cannon.localPosition, Vector3.right * 5, outCurve));
    }

    private IEnumerator MoveCannon(Vector3 fromPos, Vector3 toPos, AnimationCurve curve, bool fire = false)
    {
        // moveTime sets the slide length: a moveTime of 0.5 gives rate 2, about half a second; the
        // curve reshapes the 0..1 progress before the lerp.
        float rate = 1 / moveTime;
        float i = 0;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            cannon.localPosition = Vector3.Lerp(fromPos, toPos, curve.Evaluate(i));
            yield return 0;
        }

        yield return new WaitForSeconds(.2f);
        if (fire) Fire();
        else cannon.gameObject.SetActive(false);
    }

    private IEnumerator FireBall()
    {
        // With rate 2 the ball reaches toPos in about half a second, whatever distanceTravel is.
        float rate = 2f;
        float i = 0;
        Vector3 fromPos = cannonBallPoint.position;
        Vector3 toPos = cannonBallPoint.position + cannonBallPoint.forward * distanceTravel;
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            cannonBall.position = Vector3.Lerp(fromPos, toPos, i);
            yield return 0;
        }

        cannonBall.gameObject.SetActive(false);
        GetBack();
    }
}
