/*
 * Shows the player's coin count in a Text and animates changes to it. Start registers ObserveCoins
 * with DataManager and builds a pool of ten coin objects. When DataManager reports a change,
 * ObserveCoins compares the new value with the number on screen and either sets the text or starts
 * DoCoinAnimation. That coroutine starts one staggered flight per pooled coin, waits, then counts
 * the text toward the new value over about one second. The static fromTarget is the point the
 * coins fly from, and SetCoinsAnimationStarterPoint should set it before an animated change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CoinsObserver : MonoBehaviour 
{
    public ParticleSystem       coinsParticles;
    public Text                 coinsText;
    public Transform            target;
    public Transform            parent;
    public GameObject           coinPrefab;
    public AnimationCurve       motionCurve;
    public AnimationCurve       alphaCurve;
    public AnimationCurve       scaleCurve;
    /// <summary>
    /// Static, so every CoinsObserver shares one starting point; it stays Vector3.zero until
    /// SetCoinsAnimationStarterPoint is called.
    /// </summary>
    public static Vector3       fromTarget;

    List<GameObject>            allCoins;

    void Start()
    {
        DataManager.AddCoinsValueObserver(ObserveCoins);
        Initialize ();
    }

    void Initialize()
    {
        allCoins = new List<GameObject> ();

        // Ten coin objects are created once and reused by every animation; DoCoinAnimation starts
        // one flight for each object in this list.
        for(int i=0; i<10; i++)
        {
            GameObject temp = Instantiate(coinPrefab) as GameObject;
            temp.transform.SetParent (parent);
            allCoins.Add (temp);
        }
    }

    public static void SetCoinsAnimationStarterPoint(Vector3 targetPos)
    {
        fromTarget = targetPos;
    }

    void ObserveCoins(bool doAnimate)
    {
        if(this.gameObject.activeInHierarchy)
        {
            if(doAnimate)
            {
                // The old value is read back from the displayed text, so coinsText must hold a
                // number that double.Parse accepts, such as the value written on an earlier
                // update.
                double oldVal = double.Parse(coinsText.text);
                if((double)oldVal < DataManager.Instance.gameCoins)
                {
                    AnimateCollectCoins((double)oldVal, DataManager.Instance.gameCoins);
                }
                else if((double)oldVal > DataManager.Instance.gameCoins)
                {
                    // A drop plays the reverse flight while the count runs down from the displayed
                    // value.
                    AnimateCollectCoins((double)oldVal, DataManager.Instance.gameCoins, true);
                }
                else
                {
                    coinsText.text = DataManager.Instance.gameCoins.ToString();
                }
            }
            else
            {
                coinsText.text = DataManager.Instance.gameCoins.ToString();
            }
        }
        else
        {
            // While this object is inactive in the hierarchy, the text jumps straight to the new
            // value with no animation.
            coinsText.text = DataManager.Instance.gameCoins.ToString();
        }
    }
    public void AnimateCollectCoins(double oldValue, double newValue, bool isReverse = false)
    {
        // The coroutine runs on DataManager.Instance, so its lifetime follows that object rather
        // than this component.
        DataManager.Instance.StartCoroutine(DoCoinAnimation(oldValue, newValue, isReverse));
    }
    IEnumerator DoCoinAnimation(double from, double to, bool isReverse)
    {
        // animate the targets
        for(int j=0; j< allCoins.Count; j++)
        {
            if(!isReverse)
            {
                DataManager.Instance.StartCoroutine(AnimateEachCoin(j));
            }
            else
            {
                // On a decrease the particles play at once, inside the loop, instead of once after
                // the wait.
                coinsParticles.Play ();
                DataManager.Instance.StartCoroutine(AnimateEachCoinReverse(j));
            }
        }

        // Lets the coin flights, staggered by up to 9 × 0.05 = 0.45 s, get under way before the
        // number starts changing.
        yield return new WaitForSeconds (0.9f);

        // do value animation
        if(!isReverse)
        {
            coinsParticles.Play ();
        }

        float rate = 1;
        float i = 0;

        // i grows by Time.deltaTime each frame, so the count takes about one second; going from
        // 100 to 150, at i = 0.5 it shows 125.
        while(i<1)
        {
            i+= rate * Time.deltaTime;

            int num = (int)from;

            // Both branches give the same linear value; the double passes through its string form
            // into a float and is rounded to the nearest integer.
            if(isReverse)
                num = (int)Mathf.RoundToInt(float.Parse((from - ((from-to) * i)).ToString()));
            else
                num = (int)Mathf.RoundToInt(float.Parse((from + ((to-from) * i)).ToString()));

            coinsText.text = num.ToString();

            yield return 0;
        }

        // Ends on the exact stored value, since the last frame can push i past 1.
        coinsText.text = DataManager.Instance.gameCoins.ToString(); 
    }

    IEnumerator AnimateEachCoin(int index)
    {
        float rate = 1f;
        float i = 0;

        // Staggers the coins: coin 0 starts at once and coin 9 after 0.45 s.
        yield return new WaitForSeconds (((1 * index)*0.05f));

        Transform targetCoin = allCoins[index].transform;
        Image img = targetCoin.GetComponent<Image> ();

        Color fromColor = Color.white;
        fromColor.a = 0;
        Color toColor = Color.white;

        Vector3 fromScale = Vector3.one;
        Vector3 toScale = Vector3.one * (UnityEngine.Random.Range (0.5f, 1.6f));

        Vector3 middlePos = Vector3.zero;
        // Integer Random.Range excludes its maximum, so x is -5 to 5 and y is -3 to 2; this
        // offset, scaled by scaleCurve, moves each coin's path away from target.
        middlePos.x = UnityEngine.Random.Range (-5, 6);
        middlePos.y = UnityEngine.Random.Range (-3, 3);

        while(i<1)
        {
            i+= rate * Time.deltaTime;

            img.color = Color.Lerp(fromColor, toColor, alphaCurve.Evaluate (i));
            // Moves from fromTarget toward the offset target as motionCurve rises, while alpha and
            // scale follow their own curves on the same i.
            targetCoin.position = Vector3.Lerp(fromTarget, target.position + (middlePos * scaleCurve.Evaluate(i)), motionCurve.Evaluate (i));
            targetCoin.localScale = Vector3.Lerp(fromScale, toScale, scaleCurve.Evaluate (i));

            yield return 0;
        }
    }

    IEnumerator AnimateEachCoinReverse(int index)
    {
        float rate = 1f;
        // Same flight as AnimateEachCoin, but i runs from 1 down to 0, so every curve plays
        // backwards.
        float i = 1;

        yield return new WaitForSeconds (((1 * index)*0.05f));

        Transform targetCoin = allCoins[index].transform;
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
