/*
 * Pools SpriteObjects of one fixed size so they can be handed out in order without new
 * allocations. GetNextSpriteObject advances a cursor, returning an existing object or adding a new
 * one. ResetAll covers every list ever constructed: it rewinds each cursor so the pool is reused,
 * or, when DestroySpriteObjectsBetweenFrames is on, destroys and empties every pool.
 */
using System.Collections.Generic;
using System;

public class SpriteObjectList
{
    private static List<SpriteObjectList> RegisteredSpriteObjectLists = new List<SpriteObjectList>();

    private int FixedWidth, FixedHalfWidth, FixedHeight, FixedHalfHeight;
    private List<SpriteObject> snObjects = new List<SpriteObject>();

    private int CurrentSpriteObjectIndex = -1;

    public SpriteObjectList(int FixedWidth, int FixedHalfWidth, int FixedHeight, int FixedHalfHeight)
    {
        this.FixedWidth = FixedWidth;
        this.FixedHalfWidth = FixedHalfWidth;
        this.FixedHeight = FixedHeight;
        this.FixedHalfHeight = FixedHalfHeight;

        // Pre-fills 300 objects and leaves the cursor at 299, so unless ResetAll runs first, the
        // next call creates a 301st object.
        for (int i = 0; i < 300; i++)
            this.GetNextSpriteObject();

        // Registered in a static list so ResetAll reaches it; nothing in this class removes a list
        // from it.
        RegisteredSpriteObjectLists.Add(this);
    }

    public SpriteObject GetNextSpriteObject()
    {
        CurrentSpriteObjectIndex++;
        if (CurrentSpriteObjectIndex < this.snObjects.Count)
            return this.snObjects[CurrentSpriteObjectIndex];

        SpriteObject NewObject = new SpriteObject(FixedWidth, FixedHalfWidth, FixedHeight, FixedHalfHeight);
        this.snObjects.Add(NewObject);

        return NewObject;
    }

    public void ClearSpriteObjects()
    {
        // Walks backwards so RemoveAt never shifts an item that hasn't been visited yet.
        for (int i = this.snObjects.Count - 1; i >= 0; --i)
        {
            this.snObjects[i].DestroyInternals();
            this.snObjects.RemoveAt(i);
        }
        // Back to -1, so the next GetNextSpriteObject builds a fresh object at index 0.
        CurrentSpriteObjectIndex = -1;
    }

    public static void ResetAll()
    {
        if (Game.Instance.GameSettings.DestroySpriteObjectsBetweenFrames)
        {
            //old
            for (int i = 0; i < RegisteredSpriteObjectLists.Count; i++)
            {
                RegisteredSpriteObjectLists[i].ClearSpriteObjects();
            }
        }
        else
        {
            //new
            for (int i = 0; i < RegisteredSpriteObjectLists.Count; i++)
            {
                // Rewinding keeps the objects and their meshes for reuse, so handed-out objects
                // come back with their previous settings.
                RegisteredSpriteObjectLists[i].CurrentSpriteObjectIndex = -1;
            }
        }
    }
}
