/*
 * Moves a wall along the mouse's x position while placing, then makes it solid for wallHackTime
 * seconds before hiding it. StartPlacing shows the sprite, Place enables the collider and
 * schedules Delete, and Start must have cached both components first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.InputSystem;
using TMPro;

public class WallManager : MonoBehaviour
{
    [SerializeField]
    private HackButtonsManager buttonsManager;
    private SpriteRenderer spriteRenderer;
    private Collider2D col;

    /// <summary>
    /// True from StartPlacing until Place; it gates both mouse tracking and Place.
    /// </summary>
    private bool isPlacing;

    [SerializeField]
    private float wallHackTime = 1f;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        col = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPlacing)
        {
            return;
        }

        Vector2 mouseWpos = Camera.main.ScreenToWorldPoint(Mouse.current.position.ReadValue());

        // Only x follows the cursor; the wall keeps its y.
        transform.position = new Vector2(mouseWpos.x, transform.position.y);
    }

    public void StartPlacing()
    {
        isPlacing = true;
        spriteRenderer.enabled = true;
        // The wall stays non-solid while being dragged.
        col.enabled = false;
    }

    public void Place()
    {
        if (!isPlacing)
        {
            return;
        }

        isPlacing = false;
        col.enabled = true;
        // With the default of 1, Delete runs one second after placing.
        Invoke("Delete", wallHackTime);
        buttonsManager.ActivateHack(Hacks.Wall, wallHackTime);
    }

    public void Delete()
    {
        spriteRenderer.enabled = false;
        col.enabled = false;
    }
}
