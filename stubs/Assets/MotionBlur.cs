// Stand-in for the MotionBlur image effect: a camera effect component with nothing to keep; nothing is drawn.
using UnityEngine;

public class MotionBlur : MonoBehaviour { }
