/*
 * Hides every listed object at start, then after a long initial wait activates them one at a time
 * in list order, pausing after each. The pause after the fifth entry uses its own delay. Null
 * entries are skipped but still take their pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamSwitcher : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> objectsToShow = new List<GameObject>();

    [SerializeField] private float startDelay = 30f;
    [SerializeField] private float normalDelay = 9f;
    [SerializeField] private float specialDelay = 15f;
    private void Start()
    {
        
        for (int i = 0; i < objectsToShow.Count; i++)
        {
            if (objectsToShow[i] != null)
            {
                objectsToShow[i].SetActive(false);
            }
        }

        
        StartCoroutine(ShowSequence());
    }

    private IEnumerator ShowSequence()
    {
        yield return new WaitForSeconds(startDelay);

        for (int i = 0; i < objectsToShow.Count; i++)
        {
            if (objectsToShow[i] != null)
            {
                objectsToShow[i].SetActive(true);
            }

            
            // Index 4 is the fifth object; with the default values the wait after it is 15 seconds
            // instead of 9.
            if (i == 4)
            {
                yield return new WaitForSeconds(specialDelay);
            }
            else
            {
                yield return new WaitForSeconds(normalDelay);
            }
        }
    }
}
