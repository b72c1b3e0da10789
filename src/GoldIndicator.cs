/*
 * Shows the player's gold from the GameSparks account details as a number that counts up or down
 * to the new total over a set time. Each fetch stops any running count and, if the object is
 * active, starts a new one from the value currently shown. UpdateValue also asks a second
 * indicator to refresh itself, and OnEnable refreshes on every activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GameSparks.Api.Requests;

public class GoldIndicator : MonoBehaviour
{
    public Text label;
    public string currency;
    private int curValue = 0;
    public GameObject GoldIndicator2;

    public float duration = 2f;

    void OnEnable()
    {
        UpdateValueSimple();
    }

    void OnDisable()
    {
    }

    public void UpdateValue()
    {
        // The linked indicator sends its own request, so the two labels fetch and count
        // independently of each other.
        GoldIndicator2.GetComponent<GoldIndicator>().UpdateValueSimple();

        new AccountDetailsRequest().Send((response) =>
        {
            if (!response.HasErrors)
            {
                var newValue = (int)response.Currency1.Value;
                Debug.Log(newValue.ToString() + " Gold retrieved!");

                // Stopping by name first keeps two counts from writing the label at once. A
                // coroutine cannot start on an inactive object, so in that case the label keeps
                // its old value.
                StopCoroutine("CountTo");
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine("CountTo", newValue);
                }
            }
            else
            {
                Debug.Log("Failed to retrieve Gold!");
            }
        });
    }

    public void UpdateValueSimple()
    {
        new AccountDetailsRequest().Send((response) =>
        {
            if (!response.HasErrors)
            {
                var newValue = (int)response.Currency1.Value;
                Debug.Log(newValue.ToString() + " Gold retrieved!");

                StopCoroutine("CountTo");
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine("CountTo", newValue);
                }
            }
            else
            {
                Debug.Log("Failed to retrieve Gold!");
            }
        });
    }

    IEnumerator CountTo(int target)
    {
        int start = curValue;
        float timer = 0;

        while (timer < duration)
        {
            float progress = timer / duration;
            // progress runs from 0 toward 1, and the cast drops the fraction. For example, start
            // 100, target 300 and duration 2 at timer 1 shows 200; the line after the loop sets
            // the exact target.
            curValue = (int)Mathf.Lerp(start, target, progress);
            label.text = curValue + "";
            yield return null;
            timer += Time.deltaTime;
        }

        curValue = target;
        label.text = curValue + "";
    }
}
