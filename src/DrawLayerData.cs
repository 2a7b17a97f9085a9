using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// These are basically 'buckets' that are used to shove groups of objects into.  Then, they'll all be drawn as a group and rely very heavily on texture atlases: switching textures is very slow.
/// During this Bucket process, the renderers are also sorted so that they make better use of the atlases.
/// </summary>
public class DrawLayerData
{
	public DrawLayer Layer;
	public List<DelayedRenderer> BaseRenderers = new List<DelayedRenderer>();//a list of reusable storage containers for renderers
	public List<DelayedSpriteText> BaseTexts = new List<DelayedSpriteText>();//a list of reusable storage containers for text
	public List<Delayed9PartSprite> Sprite9Parts = new List<Delayed9PartSprite>();//a list of 9-piece sprites
	public List<ZenmevelVectorLineBatch> LineBatches = new List<ZenmevelVectorLineBatch>();//a list of line batches
	public List<AbstractZenmevelControl> ControlsForInput = new List<AbstractZenmevelControl>();//controls that need to be checked for input are added here
	public List<AbstractZenmevelWindow> WindowsForInput = new List<AbstractZenmevelWindow>();//windows that need to be checked for input are added here
	/// <summary>
	/// Counts as -1 while the pool holds nothing handed out this frame; it is also the index of the
	/// newest renderer handed out.
	/// </summary>
	private int lastUsedRendererIndex = -1;
	public int lastUsedTextIndex = -1;

	public bool SkipSorting = false;

    //when set, the renderers are sorted without taking the shader into account
	public bool SortButNotByShader = false; 

	public DrawLayerData( DrawLayer Layer )
	{
		this.Layer = Layer;
		// Layers whose enum name ends in "Unsorted" never sort, which keeps them in submission
		// order.
		if ( Layer.ToString().EndsWith("Unsorted") )
			SkipSorting = true;
	}

    //exists to recycle the renderer containers, after the initial population which is relatively-expensive
	public DelayedRenderer GetNextFreeDelayedRenderer()
	{
		// The pool only grows: entries are reused after Reset, and new ones are allocated only
		// past the current count.
		lastUsedRendererIndex++;
		if ( lastUsedRendererIndex >= this.BaseRenderers.Count )
		{
			DelayedRenderer NewToReturn = new DelayedRenderer();
			this.BaseRenderers.Add ( NewToReturn );
		}
		DelayedRenderer ToReturn = this.BaseRenderers[lastUsedRendererIndex];
		ToReturn.ShouldBeDrawn = true;
		// DrawIndex records the hand-out order before any sorting moves the entry.
		ToReturn.DrawIndex = lastUsedRendererIndex;
		return ToReturn;
	}
	
    //same as above but for text; the text itself is cleared each time it is handed out
	public DelayedSpriteText GetNextFreeDelayedSpriteText()
	{
		lastUsedTextIndex++;
		if ( lastUsedTextIndex >= this.BaseTexts.Count )
		{
			// The new text is given the current renderer index.
			DelayedSpriteText NewToReturn = new DelayedSpriteText(this.lastUsedRendererIndex);
			this.BaseTexts.Add ( NewToReturn );
		}
		DelayedSpriteText ToReturn = this.BaseTexts[lastUsedTextIndex];
		// Pooled text is cleared on hand-out, since the entry may hold the previous frame's
		// string.
		ToReturn.Text = "";
		return ToReturn;
	}

    //in order to make better use of the atlas, we sort these.
	public void SortToOptimize()
	{
        //just skip this process altogether
		if ( this.SkipSorting ) return;

        //only sort if more than one sprite
		if ( this.lastUsedRendererIndex > 0 )
		{
			if ( SortButNotByShader )
				this.BaseRenderers.Sort( DelayedRenderer.DelayedRendererSorterNoShader );
			else
				this.BaseRenderers.Sort( DelayedRenderer.DelayedRendererSorterNormal );
		}
	}

    //get rid of ALL current instances, returning to where we started
	public void Reset()
	{
		DelayedRenderer D;
		for ( int i = 0; i < this.BaseRenderers.Count; i++ )
		{
			D = this.BaseRenderers[i];
			if ( D.ShouldBeDrawn )
			{
				// Only entries used since the last Reset are reset in full; the rest just get
				// their flags restored.
				D.Reset();
			}
			D.ShouldBeDrawn = false;
			// A large DrawIndex for unused entries.
			D.DrawIndex = 1000000;
		}
		this.lastUsedRendererIndex = -1;
		this.lastUsedTextIndex = -1;
		this.Sprite9Parts.Clear();
		this.LineBatches.Clear();
		this.ControlsForInput.Clear();
		this.WindowsForInput.Clear();
	}
}
