using UnityEngine;

// The parent of a level's destructible blocks; selections in the editor leave it where it is.
public class DestructibleBlocks : MonoBehaviour
{
}
