/*
 * Resets the sprite's tint to white, but only if the object starts within the first five seconds
 * of play.
 */
using UnityEngine;

public class SetColorTintFadeIn : MonoBehaviour
{
    private void Start ()
    {
        if (Time.time >= 5.0f)
            return;
        
        UISprite sprite = GetComponent<UISprite>();
        sprite.color = Color.white;
    }
}
