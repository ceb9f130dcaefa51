/*
 * Adds nothing to ConstructNode and behaves exactly as its base.
 */
using UnityEngine;

public class TimerNode : ConstructNode 
{


}
