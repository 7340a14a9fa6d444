/*
 * Shows progress as a row of discrete step objects, the children of LoaderStepsParent, and
 * switches them on or off by index rather than scaling a fill image.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DiscreteLoaderBar : LoaderBar
{

    [SerializeField]
    private GameObject LoaderStepsParent;

    private List<GameObject> loaderSteps;

    void Start()
    {
        int count = LoaderStepsParent.transform.childCount;
        loaderSteps = new List<GameObject>(count);
        for (int i = 0; i < count; i++) {
            loaderSteps.Add(LoaderStepsParent.transform.GetChild(i).gameObject);
        }
    }

    public override void ChangeBarFill(float fill) { }

    public override void ChangeBarFill(float min, float max, bool reverse = false)
    {
        // Steps below min are turned on and steps from min up to max are turned off. With four
        // steps, a min of 3 and a max of 5 light steps 0 to 2, hide step 3 and then stop at the
        // end of the list.
        for (int i = 0; i < min; i++)
        {
            if (i >= loaderSteps.Count) break;
            loaderSteps[i].SetActive(true);
        }

        for (int i = (int) min; i < max; i++)
        {
            if (i >= loaderSteps.Count) break;
            loaderSteps[i].SetActive(false);
        }
    }
}
