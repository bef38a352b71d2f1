/*
 * Carries one public integer colour index and has no behaviour of its own.
 */
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

public class PlayerContainerHandller : MonoBehaviour {

    public int ColorIndex;
}
