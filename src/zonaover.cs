using UnityEngine;

/// <summary>
/// A cell of the board's grid: keeps what is over it now (a tile, a piece or a box), or null.
/// </summary>
public class zonaover : MonoBehaviour
{
    public GameObject cell;

    void Update()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.zero);
        if (hit)
        {
            cell = hit.transform.gameObject;
        }
        else
        {
            cell = null;
        }
    }
}
