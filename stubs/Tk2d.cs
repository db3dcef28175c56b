// Stand-in for the 2D Toolkit plug-in (tk2d): sprites, sprite animators and tile maps. Nothing is
// drawn; each remembers what it was asked to show or play.
using UnityEngine;

public class tk2dSprite : Behaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public string spriteName;

    public void SetSprite(string name) => spriteName = name;
}

public class tk2dSpriteAnimator : Behaviour
{
    public string clipName;
    public bool isPlaying;
    public int plays;

    public void Play() { isPlaying = true; plays++; }
    public void Play(string name) { clipName = name; Play(); }
    public void Stop() => isPlaying = false;
}

public class tk2dTileMap : Behaviour { }
