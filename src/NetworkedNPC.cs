/*
 * A world-map NPC that walks toward a target position and, when clicked, asks the server for an
 * NPC battle unless it is marked defeated. SetPosition only changes the target pos. UpdateMovement
 * moves toward pos at speed units per second each frame, flips the sprite for horizontal direction
 * and picks a walk animation. SetSpawnPosition places it at once and fades it in, and SetSprite
 * swaps its character sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkedNPC : MonoBehaviour {
    public float speed = 30.0f;
    public float stepSize = 8f;
    public float waitBeforeNextStep = .1f;

    private tk2dSpriteAnimator anim;
    private tk2dSprite sprite;
    /// <summary>
    /// Stops the walk animation from restarting every frame; cleared on arrival and on each frame
    /// of purely vertical movement.
    /// </summary>
    private bool isAnimating;
    public bool defeated;

    public int ID;

    public bool isTrainer;

    public int spriteId;
    public int textId;

    public GameObject defeatedSymbol;

    private NetworkManager networking;

    /// <summary>
    /// Movement target. Awake sets it to the starting position so the NPC stays put until told
    /// otherwise.
    /// </summary>
    public Vector3 pos;

    private void Awake() {
        anim = GetComponentInChildren<tk2dSpriteAnimator>();
        sprite = GetComponentInChildren<tk2dSprite>();

        pos = transform.position;

        networking = GameObject.FindObjectOfType<NetworkManager>();
    }

    // Update is called once per frame
    void Update() {
        UpdateMovement();
    }

    public void SetSprite(int spriteId) {
        // Looks the sprite up by name in the loaded collection, e.g. spriteId 7 selects
        // "characters/7".
        sprite.SetSprite("characters/" + spriteId);
    }

    public void SetPosition(Vector3 position) {
        pos = position;
    }

    public void interact() {
        Debug.Log("npc clicked");

        if (isTrainer) {
            Debug.Log("start npc battle!2");
        }

        

        if(!defeated)
            networking.RequestNPCBattle(ID);
    }

    public void heal() {
        networking.RequestHeal();
    }

    IEnumerator Appear() {

        // Raises alpha by 0.1 every 0.05 seconds, about half a second. Float steps can stop short
        // of 1, so full alpha is set afterwards.
        for (float i = 0; i <= 1; i += 0.1f) {
            sprite.color = new Color(1f, 1f, 1f, i);
            yield return new WaitForSeconds(0.05f);
        }
        sprite.color = new Color(1f, 1f, 1f, 1f);
    }

    public void SetSpawnPosition(Vector3 position) {
        pos = position;
        transform.position = pos;

        StartCoroutine(Appear());
    }

    public void SetDefeatedStatus(bool status) {
        //add alert symbol
        defeatedSymbol.SetActive(!status);
        defeated = status;
        GetComponent<NPCDialog>().Setup();
    }

    private void UpdateMovement() {
        if (transform.position != pos) {
            // Horizontal difference decides facing first. When both x and y differ, the sprite
            // flips left or right, but the animation below is still chosen by y.
            if (pos.x < transform.position.x) {
                sprite.scale = new Vector3(-1f, 1f, 1f);               
            } else if(pos.x > transform.position.x) {
                sprite.scale = new Vector3(1f, 1f, 1f);
            } else if (pos.y > transform.position.y) {
                isAnimating = false;
            } else if (pos.y < transform.position.y) {
                isAnimating = false;
            }

            if (!isAnimating) {
                isAnimating = true;
                if (pos.y > transform.position.y) {
                    anim.Play("Walk_back");
                } else if (pos.y < transform.position.y) {
                    anim.Play("Walk_front");
                } else {
                    anim.Play("Walk_side");
                }
            }
        } else {
            isAnimating = false;
            anim.Stop();
        }

        // MoveTowards never overshoots pos, so the equality check above eventually holds and the
        // animation stops.
        transform.position = Vector3.MoveTowards(transform.position, pos, Time.deltaTime * speed);
    }
}
