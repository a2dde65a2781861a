/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class CardSlot : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
