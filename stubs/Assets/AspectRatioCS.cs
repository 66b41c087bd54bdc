// Stand-in for the AspectRatioCS camera script: added to the orthographic camera; it has nothing to keep, as nothing is drawn.
using UnityEngine;

public class AspectRatioCS : MonoBehaviour { }
