using UnityEngine;

/// <summary>
/// A cat's animation. pspritecat[0] is the cat's face and its identity; Update shows the frames on
/// the SpriteRenderer in turn, so a tile whose frames changed shows its new cat.
/// </summary>
public class catanimate : MonoBehaviour
{
    public Sprite[] pspritecat = new Sprite[4];
    public float timeFrame = 0.25f;
    private float timeNext = 0;
    private int frame = 0;

    void Update()
    {
        timeNext += Time.deltaTime;
        if (timeNext < timeFrame) return;
        timeNext = 0;
        frame = (frame + 1) % pspritecat.Length;
        if (pspritecat[frame])
        {
            GetComponent<SpriteRenderer>().sprite = pspritecat[frame];
        }
    }
}
