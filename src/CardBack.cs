/*
 * A card back left behind when a card flips away. StartExplode, called right after instantiation,
 * layers its sprites at the given sorting order and triggers the Explode animation. RemoveCard
 * then spawns a particle Explosion in the stored color and destroys the back.
 */
using UnityEngine;

public class CardBack : MonoBehaviour
{
    public SpriteRenderer logo;
    public SpriteRenderer symbol;
    public GameObject explosion;
    [HideInInspector]
    public Color explodeCol;

    Animator anim;
    SpriteRenderer body;

    public void StartExplode(int order, Color eCol)
    {
        anim = GetComponent<Animator>();
        body = GetComponent<SpriteRenderer>();
        body.sortingOrder = order;
        logo.sortingOrder = order + 1;
        symbol.sortingOrder = order + 1;
        explodeCol = eCol;
        anim.SetTrigger("Explode");
    }

    public void RemoveCard()
    {
        GameObject go = Instantiate(explosion, transform.position, Quaternion.identity);
        go.GetComponent<Explosion>().Explode(explodeCol);
        Destroy(this.gameObject);
    }
}
