/*
 * Shows the user's trophy count in a Text and animates changes to it with a single pooled trophy
 * image. Start registers ObserveTrophies with DataManager and creates that image under parent.
 * When the stored value differs from the displayed number and this object is active,
 * DoTrophiesAnimation flies the image from the static fromTarget toward target, waits, then counts
 * the text over about one second. SetTrophiesAnimationStarterPoint sets fromTarget, which is
 * shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TrophyObserver : MonoBehaviour 
{
    public ParticleSystem       trophyParticles;
    public Text                 trophyText;
    public Transform            target;
    public Transform            parent;
    public GameObject           trophyPrefab;
    public AnimationCurve       motionCurve;
    public AnimationCurve       alphaCurve;
    public AnimationCurve       scaleCurve;
    /// <summary>
    /// Static and shared by every TrophyObserver; it is Vector3.zero until
    /// SetTrophiesAnimationStarterPoint is called.
    /// </summary>
    public static Vector3       fromTarget;
    
    List<GameObject>            allTrophies;

	// Use this for initialization
	void Start () 
    {
        DataManager.AddTrophiesValueObserver(ObserveTrophies);
        Initialize ();
    }

    void Initialize()
    {
        allTrophies = new List<GameObject> ();

        // The pool holds one trophy object, so each animation moves a single image.
        for(int i=0; i<1; i++)
        {
            GameObject temp = Instantiate(trophyPrefab) as GameObject;
            temp.transform.SetParent (parent);
            allTrophies.Add (temp);
        }
    }

    void ObserveTrophies(bool doAnimate)
    {
        if(this.gameObject.activeInHierarchy)
        {
            if(doAnimate)
            {
                // The previous count is parsed from trophyText, which must hold a number
                // double.Parse accepts.
                double oldVal = double.Parse(trophyText.text);
                if((double)oldVal < DataManager.Instance.userTrophies)
                {
                    AnimateCollectTrophies((double)oldVal, DataManager.Instance.userTrophies);
                }
                else if((double)oldVal > DataManager.Instance.userTrophies)
                {
                    // A decrease still animates, counting down from the displayed value.
                    AnimateCollectTrophies((double)oldVal, DataManager.Instance.userTrophies, true);
                }
                else
                {
                    trophyText.text = DataManager.Instance.userTrophies.ToString();
                }
            }
            else
            {
                trophyText.text = DataManager.Instance.userTrophies.ToString();
            }
        }
        else
        {
            // While this object is inactive in the hierarchy, the text is set directly.
            trophyText.text = DataManager.Instance.userTrophies.ToString();
        }
    }
    
    public void AnimateCollectTrophies(double oldValue, double newValue, bool isReverse = false)
    {
        // Run on DataManager.Instance, so the coroutine's lifetime follows that object.
        DataManager.Instance.StartCoroutine(DoTrophiesAnimation(oldValue, newValue, isReverse));
    }
    
    public static void SetTrophiesAnimationStarterPoint(Vector3 targetPos)
    {
        fromTarget = targetPos;
    }
    
    
    IEnumerator DoTrophiesAnimation(double from, double to, bool isReverse)
    {
        // animate the targets
        for(int j=0; j< allTrophies.Count; j++)
        {
            // Both branches start AnimateEachTrophy; the decrease branch also plays the particles
            // at once rather than after the wait.
            if(!isReverse)
            {
                DataManager.Instance.StartCoroutine(AnimateEachTrophy(j));
            }
            else
            {
                trophyParticles.Play ();
                DataManager.Instance.StartCoroutine(AnimateEachTrophy(j));
            }
        }
        
        // With a single trophy there is no stagger, so the 0.9 s wait is just time for the flight
        // before the count.
        yield return new WaitForSeconds (0.9f);
        
        // do value animation
        if(!isReverse)
        {
            trophyParticles.Play ();
        }
        
        float rate = 1;
        float i = 0;
        
        // i increases by Time.deltaTime, so the count takes about a second; from 10 to 14, at i =
        // 0.5 it shows 12.
        while(i<1)
        {
            i+= rate * Time.deltaTime;
            
            int num = (int)from;
            
            // Both formulas are the same linear blend; the double is parsed into a float through
            // its string form and rounded.
            if(isReverse)
                num = (int)Mathf.RoundToInt(float.Parse((from - ((from-to) * i)).ToString()));
            else
                num = (int)Mathf.RoundToInt(float.Parse((from + ((to-from) * i)).ToString()));
            
            trophyText.text = num.ToString();
            
            yield return 0;
        }
        
        // Finishes on the exact stored value, since i may overshoot 1 on the last frame.
        trophyText.text = DataManager.Instance.userTrophies.ToString(); 
    }
    
    IEnumerator AnimateEachTrophy(int index)
    {
        float rate = 1f;
        float i = 0;
        
        // Index 0 is the only index used here, so the delay is zero.
        yield return new WaitForSeconds (((1 * index)*0.05f));
        
        Transform targetCoin = allTrophies[index].transform;
        Image img = targetCoin.GetComponent<Image> ();
        
        Color fromColor = Color.white;
        fromColor.a = 0;
        Color toColor = Color.white;
        
        Vector3 fromScale = Vector3.one;
        // A larger scale target than the coin flights, between 1.5 and 2.
        Vector3 toScale = Vector3.one * (UnityEngine.Random.Range (1.5f, 2f));
        
        Vector3 middlePos = Vector3.zero;
        // Integer Random.Range excludes the maximum, so each offset is -2 to 1.
        middlePos.x = UnityEngine.Random.Range (-2, 2);
        middlePos.y = UnityEngine.Random.Range (-2, 2);
        
        while(i<1)
        {
            i+= rate * Time.deltaTime;
            
            img.color = Color.Lerp(fromColor, toColor, alphaCurve.Evaluate (i));
            // Goes from fromTarget toward target plus the scaled offset along motionCurve, fading
            // in via alphaCurve and growing via scaleCurve.
            targetCoin.position = Vector3.Lerp(fromTarget, target.position + (middlePos * scaleCurve.Evaluate(i)), motionCurve.Evaluate (i));
            targetCoin.localScale = Vector3.Lerp(fromScale, toScale, scaleCurve.Evaluate (i));
            
            yield return 0;
        }
    }
    
    IEnumerator AnimateEachTrophyReverse(int index)
    {
        float rate = 1f;
        // Plays AnimateEachTrophy's curves with i running from 1 down to 0, so the flight goes
        // backwards.
        float i = 1;
        
        yield return new WaitForSeconds (((1 * index)*0.05f));
        
        Transform targetCoin = allTrophies[index].transform;
        Image img = targetCoin.GetComponent<Image> ();
        
        Color fromColor = Color.white;
        fromColor.a = 0;
        Color toColor = Color.white;
        
        Vector3 fromScale = Vector3.one;
        Vector3 toScale = Vector3.one * (UnityEngine.Random.Range (1.5f, 2f));
        
        Vector3 middlePos = Vector3.zero;
        middlePos.x = UnityEngine.Random.Range (-2, 2);
        middlePos.y = UnityEngine.Random.Range (-2, 2);
        
        while(i>0)
        {
            i-= rate * Time.deltaTime;
            
            img.color = Color.Lerp(fromColor, toColor, alphaCurve.Evaluate (i));
            targetCoin.position = Vector3.Lerp(fromTarget, target.position + (middlePos * scaleCurve.Evaluate(i)), motionCurve.Evaluate (i));
            targetCoin.localScale = Vector3.Lerp(fromScale, toScale, scaleCurve.Evaluate (i));
            
            yield return 0;
        }
    }
}
