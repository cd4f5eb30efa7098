/*
 * Deactivates sectionRoot once this object's renderer leaves every camera's view.
 */
using UnityEngine;

public class SectionDisabler : MonoBehaviour
{
    public GameObject sectionRoot;
    void OnBecameInvisible()
    {
        sectionRoot.SetActive(false);
    }

}
