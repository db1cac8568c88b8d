/*
 * Shows one opponent's coin total and animates it when that opponent earns coins during play.
 * While this component is enabled, it listens to CoinsManager.inGameCoinsEarned and ignores events
 * whose player id differs from playerIndex. initialCoins holds the running total: each event adds
 * earnedCoins to it, starts DoCoinAnimation from the old total to the new one, then stores the new
 * total. Initialize(double) and SetPlayer should be called before events arrive. Start's
 * Initialize() creates the ten pooled coin objects, and the static fromTarget is the point they
 * fly from.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class OpponentCoinsObserver : MonoBehaviour 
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
    /// Static, so one starting point serves every opponent display; it is Vector3.zero until
    /// SetCoinsAnimationStarterPoint assigns it.
    /// </summary>
    public static Vector3       fromTarget;

    List<GameObject>            allCoins;

    /// <summary>
    /// Only events carrying this id are handled; SetPlayer sets it.
    /// </summary>
    public int                  playerIndex;
    /// <summary>
    /// Running total; it grows by each matching event's earnedCoins.
    /// </summary>
    public double               initialCoins;

    void Start()
    {
        Initialize ();
    }

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means no events are handled while
        // the component is disabled.
        CoinsManager.inGameCoinsEarned += CoinsManager_opponentEarnedCoins;
    }

    void OnDisable()
    {
        CoinsManager.inGameCoinsEarned -= CoinsManager_opponentEarnedCoins;
    }

    void CoinsManager_opponentEarnedCoins (int earnedCoins, int playerId)
    {
        if(playerIndex == playerId)
        {
            // earnedCoins is added as an increment: with 200 stored, an event of 30 gives 230, and
            // a following event of 20 gives 250.
            double currentCoin = initialCoins + earnedCoins;

            if(this.gameObject.activeInHierarchy)
            {
                // The displayed text is only used to choose the direction; the animation itself
                // starts from initialCoins. The text must parse as a double.
                double oldVal = double.Parse(coinsText.text);
                if((double)oldVal < currentCoin)
                {
                    AnimateCollectCoins(initialCoins, currentCoin);
                }
                else if((double)oldVal > currentCoin)
                {
                    AnimateCollectCoins(initialCoins, currentCoin, true);
                }
                else
                {
                    coinsText.text = currentCoin.ToString();
                }
            }
            else
            {
                // While this object is inactive in the hierarchy, the new total is written
                // directly.
                coinsText.text = currentCoin.ToString();
            }

            // Stored so that the next event adds onto this total.
            initialCoins = currentCoin;
        }
    }

    void Initialize()
    {
        allCoins = new List<GameObject> ();

        for(int i=0; i<10; i++)
        {
            GameObject temp = Instantiate(coinPrefab) as GameObject;
            temp.transform.SetParent (parent);
            allCoins.Add (temp);
        }
    }

    /// <summary>
    /// Sets the starting total that later earned amounts are added to.
    /// </summary>
    public void Initialize(double initCoins)
    {
        initialCoins = initCoins;
    }

    public void SetPlayer(int playerId)
    {
        playerIndex = playerId;
    }

    public static void SetCoinsAnimationStarterPoint(Vector3 targetPos)
    {
        fromTarget = targetPos;
    }

    public void AnimateCollectCoins(double oldValue, double newValue, bool isReverse = false)
    {
        // The coroutine runs on DataManager.Instance, so its lifetime follows that object.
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
                // On a decrease the particles play immediately for each pooled coin.
                coinsParticles.Play ();
                DataManager.Instance.StartCoroutine(AnimateEachCoinReverse(j));
            }
        }

        // Waits while the flights, staggered by up to 0.45 s, begin before the number moves.
        yield return new WaitForSeconds (0.9f);

        // do value animation
        if(!isReverse)
        {
            coinsParticles.Play ();
        }

        float rate = 1;
        float i = 0;

        // Counts over about one second; going from 200 to 230, at i = 0.5 it shows 215.
        while(i<1)
        {
            i+= rate * Time.deltaTime;

            int num = (int)from;

            // Both lines compute the same blend, converted to float through a string and rounded.
            if(isReverse)
                num = (int)Mathf.RoundToInt(float.Parse((from - ((from-to) * i)).ToString()));
            else
                num = (int)Mathf.RoundToInt(float.Parse((from + ((to-from) * i)).ToString()));

            coinsText.text = num.ToString();

            yield return 0;
        }

        // Reads the field at the end, so the text shows the newest total even if another event
        // arrived during the count.
        coinsText.text = initialCoins.ToString(); 
    }

    IEnumerator AnimateEachCoin(int index)
    {
        float rate = 1f;
        float i = 0;

        // Coin k starts after k × 0.05 s.
        yield return new WaitForSeconds (((1 * index)*0.05f));

        Transform targetCoin = allCoins[index].transform;
        Image img = targetCoin.GetComponent<Image> ();

        Color fromColor = Color.white;
        fromColor.a = 0;
        Color toColor = Color.white;

        Vector3 fromScale = Vector3.one;
        Vector3 toScale = Vector3.one * (UnityEngine.Random.Range (0.5f, 1.6f));

        Vector3 middlePos = Vector3.zero;
        // Integer ranges exclude the maximum: x is -5 to 5 and y is -3 to 2.
        middlePos.x = UnityEngine.Random.Range (-5, 6);
        middlePos.y = UnityEngine.Random.Range (-3, 3);

        while(i<1)
        {
            i+= rate * Time.deltaTime;

            img.color = Color.Lerp(fromColor, toColor, alphaCurve.Evaluate (i));
            // Travels from fromTarget toward target plus an offset scaled by scaleCurve, fading in
            // along alphaCurve.
            targetCoin.position = Vector3.Lerp(fromTarget, target.position + (middlePos * scaleCurve.Evaluate(i)), motionCurve.Evaluate (i));
            targetCoin.localScale = Vector3.Lerp(fromScale, toScale, scaleCurve.Evaluate (i));

            yield return 0;
        }
    }

    IEnumerator AnimateEachCoinReverse(int index)
    {
        float rate = 1f;
        // i runs from 1 to 0, so the flight plays the same curves backwards.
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
