/*
 * Shows the user's gem count in a Text and animates its changes. Start registers ObserveGems with
 * DataManager and creates ten pooled gem objects under parent. On each update ObserveGems compares
 * DataManager.Instance.userGems with the number on screen. If they differ and this object is
 * active, DoGemsAnimation flies every pooled gem, staggered, and then counts the text over about
 * one second. The static fromTarget, set through SetGemsAnimationStarterPoint, is shared by all
 * instances and is where the flights start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GemsObserver : MonoBehaviour 
{
    public ParticleSystem       gemsParticles;
    public Text                 gemsText;
    public Transform            target;
    public Transform            parent;
    public GameObject           gemsPrefab;
    public AnimationCurve       motionCurve;
    public AnimationCurve       alphaCurve;
    public AnimationCurve       scaleCurve;
    /// <summary>
    /// Static and shared by every GemsObserver; it is Vector3.zero until
    /// SetGemsAnimationStarterPoint assigns it.
    /// </summary>
    public static Vector3       fromTarget;
    
    List<GameObject>            allGems;

	// Use this for initialization
	void Start () 
    {
        DataManager.AddGemsValueObserver(ObserveGems);
        Initialize ();
    }


    void Initialize()
    {
        allGems = new List<GameObject> ();

        // Builds the pool once; the same ten objects are moved by every later animation.
        for(int i=0; i<10; i++)
        {
            GameObject temp = Instantiate(gemsPrefab) as GameObject;
            temp.transform.SetParent (parent);
            allGems.Add (temp);
        }
    }

    void ObserveGems(bool doAnimate)
    {
        if(this.gameObject.activeInHierarchy)
        {
            if(doAnimate)
            {
                // The previous count comes from gemsText, so the text has to contain a number
                // double.Parse can read.
                double oldVal = double.Parse(gemsText.text);
                if((double)oldVal < DataManager.Instance.userGems)
                {
                    AnimateCollectGems((double)oldVal, DataManager.Instance.userGems);
                }
                else if((double)oldVal > DataManager.Instance.userGems)
                {
                    // When the value falls, the reverse flights play and the number counts down.
                    AnimateCollectGems((double)oldVal, DataManager.Instance.userGems, true);
                }
                else
                {
                    gemsText.text = DataManager.Instance.userGems.ToString();
                }
            }
            else
            {
                gemsText.text = DataManager.Instance.userGems.ToString();
            }
        }
        else
        {
            // When this object is inactive in the hierarchy, the text is set immediately and
            // nothing animates.
            gemsText.text = DataManager.Instance.userGems.ToString();
        }
    }

    public void AnimateCollectGems(double oldValue, double newValue, bool isReverse = false)
    {
        // Started on DataManager.Instance, so the coroutine belongs to that object, not to this
        // component.
        DataManager.Instance.StartCoroutine(DoGemsAnimation(oldValue, newValue, isReverse));
    }

    public static void SetGemsAnimationStarterPoint(Vector3 targetPos)
    {
        fromTarget = targetPos;
    }


    IEnumerator DoGemsAnimation(double from, double to, bool isReverse)
    {
        // animate the targets
        for(int j=0; j< allGems.Count; j++)
        {
            if(!isReverse)
            {
                DataManager.Instance.StartCoroutine(AnimateEachGems(j));
            }
            else
            {
                // On a decrease the particles are played straight away and once per pooled gem; on
                // an increase they play once after the wait.
                gemsParticles.Play ();
                DataManager.Instance.StartCoroutine(AnimateEachGemsReverse(j));
            }
        }

        // Holds the counter back while the staggered flights begin; the last gem waits 9 × 0.05 =
        // 0.45 s before it starts.
        yield return new WaitForSeconds (0.9f);

        // do value animation
        if(!isReverse)
        {
            gemsParticles.Play ();
        }

        float rate = 1;
        float i = 0;
        
        // About one second in total, since i advances by Time.deltaTime; for 40 down to 20, i =
        // 0.25 gives 35.
        while(i<1)
        {
            i+= rate * Time.deltaTime;
            
            int num = (int)from;
            
            // Both formulas are the same linear blend; the result passes through a string into a
            // float and is rounded to the nearest integer.
            if(isReverse)
                num = (int)Mathf.RoundToInt(float.Parse((from - ((from-to) * i)).ToString()));
            else
                num = (int)Mathf.RoundToInt(float.Parse((from + ((to-from) * i)).ToString()));
            
            gemsText.text = num.ToString();
            
            yield return 0;
        }
        
        // Sets the final stored value, because i can overshoot 1 on the last frame.
        gemsText.text = DataManager.Instance.userGems.ToString(); 
    }

    IEnumerator AnimateEachGems(int index)
    {
        float rate = 1f;
        float i = 0;
        
        // Gem index k waits k × 0.05 s, so gem 4 starts after 0.2 s.
        yield return new WaitForSeconds (((1 * index)*0.05f));
        
        Transform targetCoin = allGems[index].transform;
        Image img = targetCoin.GetComponent<Image> ();
        
        Color fromColor = Color.white;
        fromColor.a = 0;
        Color toColor = Color.white;
        
        Vector3 fromScale = Vector3.one;
        Vector3 toScale = Vector3.one * (UnityEngine.Random.Range (0.5f, 1.6f));

        Vector3 middlePos = Vector3.zero;
        // Integer ranges exclude the upper bound: x from -5 to 5, y from -3 to 2.
        middlePos.x = UnityEngine.Random.Range (-5, 6);
        middlePos.y = UnityEngine.Random.Range (-3, 3);

        while(i<1)
        {
            i+= rate * Time.deltaTime;
            
            img.color = Color.Lerp(fromColor, toColor, alphaCurve.Evaluate (i));
            // Heads from fromTarget toward target plus the random offset as the offset itself is
            // scaled by scaleCurve; alpha rises from 0 to 1 along alphaCurve.
            targetCoin.position = Vector3.Lerp(fromTarget, target.position + (middlePos * scaleCurve.Evaluate(i)), motionCurve.Evaluate (i));
            targetCoin.localScale = Vector3.Lerp(fromScale, toScale, scaleCurve.Evaluate (i));
            
            yield return 0;
        }
    }
    
    IEnumerator AnimateEachGemsReverse(int index)
    {
        float rate = 1f;
        // Mirrors AnimateEachGems with i falling from 1 to 0, so the gem traces the same curves
        // backwards.
        float i = 1;
        
        yield return new WaitForSeconds (((1 * index)*0.05f));
        
        Transform targetCoin = allGems[index].transform;
        Image img = targetCoin.GetComponent<Image> ();
        
        Color fromColor = Color.white;
        fromColor.a = 0;
        Color toColor = Color.white;
        
        Vector3 fromScale = Vector3.one;
        Vector3 toScale = Vector3.one * (UnityEngine.Random.Range (0.5f, 1.6f));
        
        Vector3 middlePos = Vector3.zero;
        middlePos.x = UnityEngine.Random.Range (-5, 6);
        middlePos.y = UnityEngine.Random.Range (-3, 3);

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
