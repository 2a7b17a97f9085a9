/*
 * Collects per-frame sprite draw records by draw layer, together with pooled Unity materials for
 * each blend shader, and replays the records through Unity's immediate (Graphics.DrawMeshNow) or
 * queued (Graphics.DrawMesh) path. A frame runs ResetUsage first to rewind every pool, then
 * callers take records with GetNextFree, fill them through one of the SetUVUseType methods, and
 * register input controls, windows and vector line batches per layer. SortToOptimize then reorders
 * each layer, and RenderAll runs once per pass. Static state shared by all instances carries the
 * descending z counter, the last image and shader bound in the immediate pass (used to skip
 * redundant SetPass calls), and per-pass draw counters. RunInputForAll walks the same layer table
 * from the top layer down to dispatch mouse input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance is one reusable draw request. The static members hold the per-layer tables, the
/// material pools and the z and batching state that every instance reads and advances during
/// RenderAll.
/// </summary>
public class DelayedRenderer
{
	#region Top-Level Constants
	/// <summary>
	/// Starting z for the immediate pass. Every mesh drawn takes the current value and then lowers
	/// it by one, so three draws get z 50000, 49999 and 49998.
	/// </summary>
	public const int MaxZIndexNow = 50000;
	/// <summary>
	/// Starting z for the queued pass, counted down the same way as MaxZIndexNow.
	/// </summary>
	public const int MaxZIndexDelayed = 100000;
	private const int PREFER_DR_1 = -1;
	private const int PREFER_DR_2 = 1;
	private const int PREFER_NEITHER_DR = 0;
	#endregion

	#region Primary Static Data

	/// <summary>
	/// One slot per DrawLayer value, cast straight from the index. Slots are filled by ResetUsage,
	/// so the static helpers that index this array directly need ResetUsage to have run at least
	/// once.
	/// </summary>
	public static DrawLayerData[] listsByDrawLayer = new DrawLayerData[85];

	/// <summary>
	/// Each Current...Index / mat... pair is a per-frame pool. The index is the last handed-out
	/// slot (-1 means none yet this frame), and the list only grows when a frame asks for more
	/// materials than any earlier frame.
	/// </summary>
	public static int CurrentMatNormalVectorsIndex = -1;
	public static List<Material> matNormalVectors = new List<Material>();

	public static int CurrentMatNormalImmediateIndex = -1;
	public static List<Material> matNormalImmediates = new List<Material>();

	public static int CurrentMatNormalDelayedIndex = -1;
	public static List<Material> matNormalDelayeds = new List<Material>();

	public static int CurrentMatAdditiveIndex = -1;
	public static List<Material> matAdditives = new List<Material>();

	public static int CurrentMatExperimentalIndex = -1;
	public static List<Material> matExperimentals = new List<Material>();

	public static int CurrentMatExperimentalCutoffIndex = -1;
	public static List<Material> matExperimentalCutoffs = new List<Material>();

	public static int CurrentMatInverseAdditiveIndex = -1;
	public static List<Material> matInverseAdditives = new List<Material>();

	public static int CurrentMatInverseAdditiveWithAlphaIndex = -1;
	public static List<Material> matInverseAdditiveWithAlphas = new List<Material>();

	public static int CurrentMatInverseSubtractiveIndex = -1;
	public static List<Material> matInverseSubtractives = new List<Material>();

	public static int CurrentMatMultiplicativeIndex = -1;
	public static List<Material> matMultiplicatives = new List<Material>();

	public static int CurrentMatHSVIndex = -1;
	public static List<Material> matHSVs = new List<Material>();

	public static int CurrentMatHSVAdditiveIndex = -1;
	public static List<Material> matHSVAdditives = new List<Material>();

	public static int CurrentMatPartialBlendIndex = -1;
	public static List<Material> matPartialBlends = new List<Material>();

	/// <summary>
	/// Diagnostic counters. The Direct ones are zeroed only when the immediate pass starts, and the
	/// Indirect ones only when the queued pass starts.
	/// </summary>
	public static int LastDirect_MaterialSetCount = 0;
	public static int LastDirect_RendererCount = 0;
	public static int LastIndirect_RendererCount = 0;
	public static int LastDirect_TextCount = 0;
	public static int LastIndirect_TextCount = 0;
	public static int LastExtraDrawCallCount = 0;

	/// <summary>
	/// Shared z counter that RenderAll, Render, text and 9-part drawing all decrement, giving each
	/// drawn item its own depth.
	/// </summary>
	public static int CurrentZIndex = 0;

	/// <summary>
	/// Raised once per non-null layer before the pass check, and again before each draw group. Only
	/// the text draws receive its value.
	/// </summary>
	static int CurrentRenderQueue = 1;
	/// <summary>
	/// Image ID and shader of the material last bound with SetPass in the immediate pass. Render
	/// compares against these to skip rebinding, and -1 forces the next item to bind.
	/// </summary>
	public static int LastGameImageIDForDrawMeshNow = -1;
	public static FinalShaderType LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;

	/// <summary>
	/// A single shared block that Render clears before each queued draw, so no per-item properties
	/// carry over between items.
	/// </summary>
	public static MaterialPropertyBlock ReusablePropertyBlock = new MaterialPropertyBlock();
	#endregion

	#region Initialization
	/// <summary>
	/// Must run at the start of each frame, before any GetNext or GetNextFree call. It creates
	/// missing layer data on the first call and otherwise resets each layer, then rewinds every
	/// pool so the next request reuses slot 0.
	/// </summary>
	public static void ResetUsage()
	{
		DrawLayerData list;
		for ( int i = 0; i < listsByDrawLayer.Length; i++ )
		{
			list = listsByDrawLayer[i];
			if ( list == null )
				listsByDrawLayer[i] = list = new DrawLayerData( (DrawLayer)i );
			else
				list.Reset();
		}
		

		CurrentMatNormalVectorsIndex = -1;
		CurrentMatNormalImmediateIndex = -1;
		CurrentMatNormalDelayedIndex = -1;
		CurrentMatAdditiveIndex = -1;
		CurrentMatExperimentalIndex = -1;
		CurrentMatExperimentalCutoffIndex = -1;
		CurrentMatInverseAdditiveIndex = -1;
		CurrentMatInverseAdditiveWithAlphaIndex = -1;
		CurrentMatInverseSubtractiveIndex = -1;
		CurrentMatMultiplicativeIndex = -1;
		CurrentMatHSVIndex = -1;
		CurrentMatHSVAdditiveIndex = -1;
		CurrentMatPartialBlendIndex = -1;

		Delayed9PartSprite.CurrentSprite9PartIndex = -1;
		SpriteObjectList.ResetAll();

		// When this setting is on, the pools are emptied and every material is rebuilt on demand
		// the next frame. When it is off, materials survive across frames and are only reused.
		if ( Game.Instance.GameSettings.DestroyMaterialsBetweenFrames )
		{
			DestroyMaterialsInList( matNormalVectors );
			DestroyMaterialsInList( matNormalImmediates );
			DestroyMaterialsInList( matNormalDelayeds );
			DestroyMaterialsInList( matAdditives );
			DestroyMaterialsInList( matExperimentals );
			DestroyMaterialsInList( matExperimentalCutoffs );
			DestroyMaterialsInList( matInverseAdditives );
			DestroyMaterialsInList( matInverseAdditiveWithAlphas );
			DestroyMaterialsInList( matInverseSubtractives );
			DestroyMaterialsInList( matMultiplicatives );
			DestroyMaterialsInList( matHSVs );
			DestroyMaterialsInList( matHSVAdditives );
			DestroyMaterialsInList( matPartialBlends );
		}
	}
	#endregion

	#region Material Utility Functions
	static void DestroyMaterialsInList( List<Material> List )
	{
		// Walks backwards so each RemoveAt takes the last element, leaving the indices still to
		// visit unchanged.
		for ( int i = List.Count - 1; i >= 0; i-- )
		{
			GameObject.Destroy( List[i] );
			List.RemoveAt( i );
		}
	}
	/// <summary>
	/// Pool accessor pattern shared by all GetNextMat methods: advance the index, create and append
	/// a material from the base shader object when the index passes the end, otherwise return the
	/// existing one. For example, if frame 1 asks for three materials the list grows to 3, and if
	/// frame 2 asks for two it reuses slots 0 and 1. Returns null, without advancing, while the
	/// base object is null.
	/// </summary>
	public static Material GetNextMatNormalVectors()
	{
		if ( Game.Instance.ssNormal == null )
			return null; //main menu
		CurrentMatNormalVectorsIndex++;
		if ( CurrentMatNormalVectorsIndex >= matNormalVectors.Count )
		{
			Material mat = new Material( Game.Instance.ssNormal );
			matNormalVectors.Add( mat );
			return mat;
		}
		else
			return matNormalVectors[CurrentMatNormalVectorsIndex];
	}
	public static Material GetNextMatNormalImmediate()
	{
		if ( Game.Instance.ssNormal == null )
			return null; //main menu
		CurrentMatNormalImmediateIndex++;
		if ( CurrentMatNormalImmediateIndex >= matNormalImmediates.Count )
		{
			Material mat = new Material( Game.Instance.ssNormal );
			matNormalImmediates.Add( mat );
			return mat;
		}
		else
			return matNormalImmediates[CurrentMatNormalImmediateIndex];
	}
	public static Material GetNextMatNormalDelayed()
	{
		if ( Game.Instance.ssNormal == null )
			return null; //main menu
		CurrentMatNormalDelayedIndex++;
		if ( CurrentMatNormalDelayedIndex >= matNormalDelayeds.Count )
		{
			Material mat = new Material( Game.Instance.ssNormal );
			matNormalDelayeds.Add( mat );
			return mat;
		}
		else
			return matNormalDelayeds[CurrentMatNormalDelayedIndex];
	}
	public static Material GetNextMatAdditive()
	{
		if ( Game.Instance.ssAdditive == null )
			return null; //main menu
		CurrentMatAdditiveIndex++;
		if ( CurrentMatAdditiveIndex >= matAdditives.Count )
		{
			Material mat = new Material( Game.Instance.ssAdditive );
			matAdditives.Add( mat );
			return mat;
		}
		else
			return matAdditives[CurrentMatAdditiveIndex];
	}
	public static Material GetNextMatExperimental()
	{
		if ( Game.Instance.ssExperimental == null )
			return null; //main menu
		CurrentMatExperimentalIndex++;
		if ( CurrentMatExperimentalIndex >= matExperimentals.Count )
		{
			Material mat = new Material( Game.Instance.ssExperimental );
			matExperimentals.Add( mat );
			return mat;
		}
		else
			return matExperimentals[CurrentMatExperimentalIndex];
	}
	public static Material GetNextMatExperimentalCutoff()
	{
		if ( Game.Instance.ssExperimentalCutoff == null )
			return null; //main menu
		CurrentMatExperimentalCutoffIndex++;
		if ( CurrentMatExperimentalCutoffIndex >= matExperimentalCutoffs.Count )
		{
			Material mat = new Material( Game.Instance.ssExperimentalCutoff );
			matExperimentalCutoffs.Add( mat );
			return mat;
		}
		else
			return matExperimentalCutoffs[CurrentMatExperimentalCutoffIndex];
	}
	public static Material GetNextMatInverseAdditive()
	{
		if ( Game.Instance.ssInverseAdditive == null )
			return null; //main menu
		CurrentMatInverseAdditiveIndex++;
		if ( CurrentMatInverseAdditiveIndex >= matInverseAdditives.Count )
		{
			Material mat = new Material( Game.Instance.ssInverseAdditive );
			matInverseAdditives.Add( mat );
			return mat;
		}
		else
			return matInverseAdditives[CurrentMatInverseAdditiveIndex];
	}
	public static Material GetNextMatInverseAdditiveWithAlpha()
	{
		if ( Game.Instance.ssInverseAdditiveWithAlpha == null )
			return null; //main menu
		CurrentMatInverseAdditiveWithAlphaIndex++;
		if ( CurrentMatInverseAdditiveWithAlphaIndex >= matInverseAdditiveWithAlphas.Count )
		{
			Material mat = new Material( Game.Instance.ssInverseAdditiveWithAlpha );
			matInverseAdditiveWithAlphas.Add( mat );
			return mat;
		}
		else
			return matInverseAdditiveWithAlphas[CurrentMatInverseAdditiveWithAlphaIndex];
	}
	public static Material GetNextMatInverseSubtractive()
	{
		if ( Game.Instance.ssInverseSubtractive == null )
			return null; //main menu
		CurrentMatInverseSubtractiveIndex++;
		if ( CurrentMatInverseSubtractiveIndex >= matInverseSubtractives.Count )
		{
			Material mat = new Material( Game.Instance.ssInverseSubtractive );
			matInverseSubtractives.Add( mat );
			return mat;
		}
		else
			return matInverseSubtractives[CurrentMatInverseSubtractiveIndex];
	}
	public static Material GetNextMatMultiplicative()
	{
		if ( Game.Instance.ssMultiplicative == null )
			return null; //main menu
		CurrentMatMultiplicativeIndex++;
		if ( CurrentMatMultiplicativeIndex >= matMultiplicatives.Count )
		{
			Material mat = new Material( Game.Instance.ssMultiplicative );
			matMultiplicatives.Add( mat );
			return mat;
		}
		else
			return matMultiplicatives[CurrentMatMultiplicativeIndex];
	}
	public static Material GetNextMatHSV()
	{
		if ( Game.Instance.ssHSV == null )
			return null; //main menu
		CurrentMatHSVIndex++;
		if ( CurrentMatHSVIndex >= matHSVs.Count )
		{
			Material mat = new Material( Game.Instance.ssHSV );
			matHSVs.Add( mat );
			return mat;
		}
		else
			return matHSVs[CurrentMatHSVIndex];
	}
	public static Material GetNextMatHSVAdditive()
	{
		if ( Game.Instance.ssHSVAdditive == null )
			return null; //main menu
		CurrentMatHSVAdditiveIndex++;
		if ( CurrentMatHSVAdditiveIndex >= matHSVAdditives.Count )
		{
			Material mat = new Material( Game.Instance.ssHSVAdditive );
			matHSVAdditives.Add( mat );
			return mat;
		}
		else
			return matHSVAdditives[CurrentMatHSVAdditiveIndex];
	}
	public static Material GetNextMatPartialBlend()
	{
		if ( Game.Instance.ssPartialBlend == null )
			return null; //main menu
		CurrentMatPartialBlendIndex++;
		if ( CurrentMatPartialBlendIndex >= matPartialBlends.Count )
		{
			Material mat = new Material( Game.Instance.ssPartialBlend );
			matPartialBlends.Add( mat );
			return mat;
		}
		else
			return matPartialBlends[CurrentMatPartialBlendIndex];
	}
	#endregion

	#region Core Item Functions
	/// <summary>
	/// Only records with this set are drawn by RenderAll, and the sorters move records without it
	/// to the end of the list.
	/// </summary>
	public bool ShouldBeDrawn = false;
	/// <summary>
	/// Sequence number used as the last sort key and for debug matching. The default is 1,000,000.
	/// </summary>
	public int DrawIndex = ( 1000 * 1000 );

	//reused stuff
	int GameImageID;
	IGameImage Image;
	public GameImageIndexer Indexer;
	FinalShaderType FinalShaderType;
	Matrix4x4 BaseMatrix;
	SpriteObject SpriteObject;
	Color DiffuseColor;
	IZenmevelSkews BasicSkews;
	/// <summary>
	/// Copied from the image by each setter. It lets the sorters ignore shader type for this
	/// record, so that draw order alone decides within the same image.
	/// </summary>
	bool ShouldSkipSortingBasedOnShader = false;
	bool ShouldInvertSortingBasedOnDrawOrder = false;


	/// <summary>
	/// Selects which SpriteObject mesh Render builds: None, Basic (flip, indexer and skew aware) or
	/// ExtendedTiled.
	/// </summary>
	UVUseType UVUseType = UVUseType.None;
	TileType TileType = TileType.XY;
	float UVX, UVY;
	FadeType FadeType = FadeType.None;
	bool FlipX = false;
	bool FlipY = false;
	float DrawWidth = 0;
	float DrawHeight = 0;
	float HueShift;
	bool SetsHSV;

	/// <summary>
	/// Hands out a pooled record from the layer's data, where the pooling itself is implemented.
	/// The caller must then fill it with one of the SetUVUseType methods.
	/// </summary>
	public static DelayedRenderer GetNextFree( DrawLayer Layer )
	{
		return listsByDrawLayer[(int)Layer].GetNextFreeDelayedRenderer();
	}
	public static void RegisterControlForInputInLayer( DrawLayer Layer, AbstractZenmevelControl c )
	{
		listsByDrawLayer[(int)Layer].ControlsForInput.Add( c );
	}
	public static void RegisterControlForInputInLayer( DrawLayer Layer, AbstractZenmevelWindow c )
	{
		listsByDrawLayer[(int)Layer].WindowsForInput.Add( c );
	}
	public static void RegisterLineBatchForDrawingInLayer( DrawLayer Layer, ZenmevelVectorLineBatch lb )
	{
		listsByDrawLayer[(int)Layer].LineBatches.Add( lb );
	}

	/// <summary>
	/// Does nothing when there is no current mouse event. Otherwise it visits layers from highest
	/// index to lowest, and within a layer it runs controls before windows, each in reverse
	/// registration order.
	/// </summary>
	public static void RunInputForAll()
	{
		if ( ZenmevelMouseInput.Instance.ExtendedUseEvent == null )
			return;
		Vector3 MousePos = (Vector3)ZenmevelMouseInput.Instance.ExtendedUseEvent.mousePosition;
		DrawLayerData list;
		for ( int i = listsByDrawLayer.Length - 1; i >= 0; i-- )
		{
			list = listsByDrawLayer[i];
			if ( list == null )
				continue;


			for ( int j = list.ControlsForInput.Count - 1; j >= 0; j-- )
				list.ControlsForInput[j].OnInput( MousePos );

			for ( int j = list.WindowsForInput.Count - 1; j >= 0; j-- )
				list.WindowsForInput[j].OnInput( MousePos );
		}


			// Runs after every layer has had the event. First-down left and right clicks go to the
			// game, and only when neither occurred and no mouse button is held does the idle-mouse
			// check run.
			bool HandledFirstClick = false;
			if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent )
			{
				HandledFirstClick = true;
				Game.Instance.OnLeftMouseDownFirst();
			}

			if ( ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownFirstEvent )
			{
				HandledFirstClick = true;
				Game.Instance.OnRightMouseDownFirst();
			}

		if ( !HandledFirstClick )
			if ( !ZenmevelMouseInput.Instance.LeftBeingHeldDown && !ZenmevelMouseInput.Instance.RightBeingHeldDown && !ZenmevelMouseInput.Instance.MiddleBeingHeldDown )
			{
				Game.Instance.CheckForLogicWhenNoMouseButtonIsBeingHeld();
			}
	}

	/// <summary>
	/// Delegates ordering to each non-null layer. It is intended to run after the frame's records
	/// are filled and before RenderAll.
	/// </summary>
	public static void SortToOptimize()
	{
		DrawLayerData list;
		for ( int i = 0; i < listsByDrawLayer.Length; i++ )
		{
			list = listsByDrawLayer[i];
			if ( list == null )
				continue;

			list.SortToOptimize();
		}
	}
	/// <summary>
	/// Called once per pass. The immediate pass handles the layers above the divisor layer. The
	/// queued pass stops the whole loop, rather than skipping, at the first layer above that mark.
	/// </summary>
	public static void RenderAll( bool UseDrawMeshNow )
	{
		//this should faciliate it being in alpha order
		//and ensure it sorts below the UI
		if ( UseDrawMeshNow )
			CurrentZIndex = MaxZIndexNow;
		else
			CurrentZIndex = MaxZIndexDelayed;

		// All draw counters for this pass are reset here, and the last bound image and shader are
		// cleared so the first item must call SetPass.
		CurrentRenderQueue = 1;
		if ( UseDrawMeshNow )
		{
			LastDirect_MaterialSetCount = 0;
			LastDirect_RendererCount = 0;
			LastDirect_TextCount = 0;
		}
		else
		{
			LastIndirect_RendererCount = 0;
			LastIndirect_TextCount = 0;
		}
		LastGameImageIDForDrawMeshNow = -1;
		LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;

		DrawLayerData list;
		DelayedRenderer dr;
		DelayedSpriteText drt;
		Delayed9PartSprite sp9Part;
		ZenmevelVectorLineBatch vectorBatch;
		DrawLayer Layer;
		// Starts at 1, so layer 0 is never rendered by either pass. The divisor layer itself
		// passes both checks below and is drawn in both passes.
		for ( int i = 1; i < listsByDrawLayer.Length; i++ )
		{
			list = listsByDrawLayer[i];
			if ( list == null )
				continue;

			//draw the 9 slicings
			CurrentRenderQueue++;
			Layer = (DrawLayer)i;
			if ( UseDrawMeshNow )
			{
				if ( Layer < DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )
					continue;
			}
			else
			{
				if ( Layer > DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )
					return; //ends when we finish itme stuff
			}

			// 9-part sprites use their own immediate draw call even in the queued pass. Below the
			// divisor, which only the queued pass reaches, a debug warning is also set.
			if ( list.Sprite9Parts.Count > 0 )
			{
				// Drawing other meshes changes the bound pass, so the cached image and shader are
				// cleared before each group. This makes the first following DelayedRenderer rebind
				// its material.
				LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;
				LastGameImageIDForDrawMeshNow = -1;
				for ( int j = 0; j < list.Sprite9Parts.Count; j++ )
				{
					sp9Part = list.Sprite9Parts[j];
					LastDirect_RendererCount++;
					sp9Part.RenderUseDrawMeshNow( CurrentZIndex );
					CurrentZIndex--;
				}
				if ( Layer < DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )
					Game.Instance.DebugText = "Sprite9Parts at layer " + Layer + " -- these will flicker!";
			}
			CurrentRenderQueue++;
			if ( list.LineBatches.Count > 0 )
			{
				// Each batch takes a fresh pooled vector material and its own z step.
				for ( int j = 0; j < list.LineBatches.Count; j++ )
				{
					vectorBatch = list.LineBatches[j];
					RenderVectorLineBatchViaDrawMeshNow( vectorBatch, CurrentZIndex );
					CurrentZIndex--;
				}
				if ( Layer < DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed )
					Game.Instance.DebugText = "LineBatches at layer " + Layer + " -- these will flicker!";
			}

			//draw other non-text things
			CurrentRenderQueue++;
			LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;
			LastGameImageIDForDrawMeshNow = -1;
			// Records are drawn in the order left by SortToOptimize, skipping those not flagged
			// for drawing. Render lowers CurrentZIndex itself.
			for ( int j = 0; j < list.BaseRenderers.Count; j++ )
			{
				dr = list.BaseRenderers[j];
				if ( !dr.ShouldBeDrawn )
					continue;
				dr.Render( UseDrawMeshNow );
			}

			CurrentRenderQueue++;
			// lastUsedTextIndex caps the loop inclusively. With 5 pooled texts and a value of 2,
			// texts 0, 1 and 2 are drawn, and -1 draws none.
			if ( list.BaseTexts.Count > 0 && list.lastUsedTextIndex >= 0 )
			{
				//draw the texts
				LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;
				LastGameImageIDForDrawMeshNow = -1;
				for ( int j = 0; j < list.BaseTexts.Count; j++ )
				{
					if ( j > list.lastUsedTextIndex )
						break;
					drt = list.BaseTexts[j];
					drt.Render( CurrentZIndex, CurrentRenderQueue, UseDrawMeshNow );
					CurrentZIndex--;
				}
			}

			switch ( Layer )
			{
				case DrawLayer.Lighting:
					if ( !UseDrawMeshNow )
					{
						//this ensures that all subsequent things drawn in this layer (e.g. windows / tooltips / etc) is not affected by other shaded stuff... since we do dark BG areas for them, it can just look weird
						LastShaderTypeForDrawMeshNow = FinalShaderType.PartialBlend;
						LastGameImageIDForDrawMeshNow = -1;
					}
					break;

			}
		}
	}

	/// <summary>
	/// Comparison for ordering records, returning negative when dr1 should come first. Keys in
	/// order: shown before hidden, then GameImageID ascending, then FinalShaderType unless either
	/// record skips shader sorting, then DrawIndex. Grouping by image and shader lets consecutive
	/// immediate draws skip SetPass in Render.
	/// </summary>
	public static int DelayedRendererSorterNormal( DelayedRenderer dr1, DelayedRenderer dr2 )
	{
		//group the not shown ones later
		if ( !dr1.ShouldBeDrawn )
		{
			if ( !dr2.ShouldBeDrawn )
				return 0;
			else
				return +1;
		}
		else if ( !dr2.ShouldBeDrawn )
		{
			if ( !dr1.ShouldBeDrawn )
				return 0;
			else
				return -1;
		}


		//group them all onto the same batch file to maximize rendering throughput
		if ( dr1.GameImageID < dr2.GameImageID )
			return -1;
		else if ( dr1.GameImageID > dr2.GameImageID )
			return 1;
		else //same filename, so now it just comes down to the custom shader
		{
			//we skip shader sorts for some things that either do not use shaders (vector lines)
			//or which want to draw on top of the subsequent thing, no matter what shader it uses
			//should be used very rarely
			//for example, the mouse cursor should always paint over whatever is below it, no matter
			//what the shaders are
			if ( !dr1.ShouldSkipSortingBasedOnShader 
				&& !dr2.ShouldSkipSortingBasedOnShader )
			{
				//now group based on custom-shader stuff -- this means everything that uses
				//the same shader will all be drawn at once, in sequence..., before
				//the next shader is used
				if ( dr1.FinalShaderType < dr2.FinalShaderType )
					return -1;
				else if ( dr1.FinalShaderType > dr2.FinalShaderType )
					return 1;
			}

			//That sometimes needs to be inverted as well
			if ( dr1.ShouldInvertSortingBasedOnDrawOrder )
			{
				// Only dr1's inversion flag is read. With DrawIndex 3 against 5 this returns 1
				// when dr1 is inverted (3 goes after 5), and -1 otherwise.
				if ( dr1.DrawIndex < dr2.DrawIndex )
					return 1;
				else if ( dr1.DrawIndex > dr2.DrawIndex )
					return -1;
			}
			else
			{
				if ( dr1.DrawIndex < dr2.DrawIndex )
					return -1;
				else if ( dr1.DrawIndex > dr2.DrawIndex )
					return 1;
			}

			// Equal on every key, so the relative order is left to the sort routine.
			return 0;
		}
	}
	/// <summary>
	/// Same ordering as DelayedRendererSorterNormal but without the shader key. Only visibility,
	/// GameImageID and DrawIndex decide.
	/// </summary>
	public static int DelayedRendererSorterNoShader( DelayedRenderer dr1, DelayedRenderer dr2 )
	{
		//group the not shown ones later
		if ( !dr1.ShouldBeDrawn )
		{
			if ( !dr2.ShouldBeDrawn )
				return 0;
			else
				return +1;
		}
		else if ( !dr2.ShouldBeDrawn )
		{
			if ( !dr1.ShouldBeDrawn )
				return 0;
			else
				return -1;
		}


		//group them all onto the same batch file to maximize rendering throughput
		if ( dr1.GameImageID < dr2.GameImageID )
			return -1;
		else if ( dr1.GameImageID > dr2.GameImageID )
			return 1;
		else //same filename, so now it just comes down to the draw order
		{
			if ( dr1.ShouldInvertSortingBasedOnDrawOrder )
			{
				if ( dr1.DrawIndex < dr2.DrawIndex )
					return 1;
				else if ( dr1.DrawIndex > dr2.DrawIndex )
					return -1;
			}
			else
			{
				if ( dr1.DrawIndex < dr2.DrawIndex )
					return -1;
				else if ( dr1.DrawIndex > dr2.DrawIndex )
					return 1;
			}

			return 0;
		}
	}

	/// <summary>
	/// Clears the image, indexer, sprite, skew references and shader/UV choice. Flags such as
	/// ShouldBeDrawn, DrawIndex, colors and the extended sizes keep their last values until a
	/// setter overwrites them.
	/// </summary>
	public void Reset()
	{
		this.GameImageID = 0;
		this.Image = null;
		this.Indexer = null;
		this.FinalShaderType = FinalShaderType.Normal;
		this.SpriteObject = null;
		this.BasicSkews = null;
		this.UVUseType = UVUseType.None;			
	}
	/// <summary>
	/// Image must be non-null, because its sort flags are read straight away. Flips are cleared,
	/// and BasicSkews is not assigned here.
	/// </summary>
	public void SetUVUseTypeNone( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType, Matrix4x4 Matrix,
		SpriteObject SpriteObject, Color DiffuseColor, float HueShift )
	{
		this.UVUseType = UVUseType.None;
		//
		this.GameImageID = GameImageID;
		this.Image = Image;

		this.ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;
		this.ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;

		this.FinalShaderType = FinalShaderType;
		this.BaseMatrix = Matrix;
		this.SpriteObject = SpriteObject;
		this.DiffuseColor = DiffuseColor;
		this.FlipX = false;
		this.FlipY = false;
		this.HueShift = HueShift;

		// Despite the method name, an indexer image switches the record to Basic UVs so Render
		// applies the indexer's region. Skews then come from whatever BasicSkews already held,
		// which is null after Reset.
		if ( Image is GameImageIndexer )
		{
			this.Indexer = (GameImageIndexer)Image;
			UVUseType = UVUseType.Basic;
		}

		// HSV shaders need a per-item _HueShift value. In the immediate pass this also forces
		// Render to call SetPass for every such item.
		switch ( FinalShaderType )
		{
			case FinalShaderType.HSV:
			case FinalShaderType.HSVAdditive:
				SetsHSV = true;
				break;
			default:
				SetsHSV = false;
				break;
		}
	}
	public void SetUVUseTypeBasic( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType, Matrix4x4 Matrix,
		SpriteObject SpriteObject, Color DiffuseColor, bool FlipX, bool FlipY, IZenmevelSkews BasicSkews, float HueShift )
	{
		this.UVUseType =UVUseType.Basic;
		//
		this.GameImageID = GameImageID;
		this.Image = Image;

		this.ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;
		this.ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;

		this.FinalShaderType = FinalShaderType;
		this.BaseMatrix = Matrix;
		this.SpriteObject = SpriteObject;
		this.DiffuseColor = DiffuseColor;
		this.FlipX = FlipX;
		this.FlipY = FlipY;
		this.BasicSkews = BasicSkews;
		this.HueShift = HueShift;

		// If the image is not an indexer, Indexer keeps its earlier value, which is null after
		// Reset.
		if ( Image is GameImageIndexer )
			this.Indexer = (GameImageIndexer)Image;

		switch ( FinalShaderType )
		{
			case FinalShaderType.HSV:
			case FinalShaderType.HSVAdditive:
				SetsHSV = true;
				break;
			default:
				SetsHSV = false;
				break;
		}
	}
	/// <summary>
	/// Tiled variant: also stores draw size, UV offsets, tile and fade types. Render copies all of
	/// these onto the SpriteObject on every draw.
	/// </summary>
	public void SetUVUseTypeExtended( int GameImageID, IGameImage Image, FinalShaderType FinalShaderType, Matrix4x4 Matrix,
		SpriteObject SpriteObject, Color DiffuseColor, bool FlipX, bool FlipY, IZenmevelSkews BasicSkews,
		float DrawWidth, float DrawHeight,
		float UVX, float UVY, float HueShift, TileType TileType, FadeType FadeType )
	{
		this.UVUseType = UVUseType.ExtendedTiled;
		//
		this.GameImageID = GameImageID;
		this.Image = Image;

		this.ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;
		this.ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;

		this.FinalShaderType = FinalShaderType;
		this.BaseMatrix = Matrix;
		this.SpriteObject = SpriteObject;
		this.DiffuseColor = DiffuseColor;
		this.FlipX = FlipX;
		this.FlipY = FlipY;
		this.BasicSkews = BasicSkews;

		this.DrawWidth = DrawWidth;
		this.DrawHeight = DrawHeight;
		this.UVX = UVX;
		this.UVY = UVY;
		this.HueShift = HueShift;
		this.TileType = TileType;
		this.FadeType = FadeType;

		if ( Image is GameImageIndexer )
		{
			this.Indexer = (GameImageIndexer)Image;
		}

		switch ( FinalShaderType )
		{
			case FinalShaderType.HSV:
			case FinalShaderType.HSVAdditive:
				SetsHSV = true;
				break;
			default:
				SetsHSV = false;
				break;
		}
	}
	#endregion

	#region UGUI-Based Rendering
	/// <summary>
	/// Parameter CurrentZIndex hides the static field; the caller lowers the static counter after
	/// the call. Nothing is drawn without a mesh, or when the vector material pool returns null.
	/// </summary>
	public static void RenderVectorLineBatchViaDrawMeshNow( ZenmevelVectorLineBatch Line, int CurrentZIndex )
	{
		if ( Line.vectorsObject == null || Line.vectorsObject.mesh == null )
			return;
		
		Material mat = GetNextMatNormalVectors();
		if ( mat == null )
			return;
		mat.SetPass( 0 );
		// The batch is placed by its integer offsets with no rotation and uses the passed z as
		// depth.
		Graphics.DrawMeshNow( Line.vectorsObject.mesh, new Vector3( (float)Line.OffsetX, (float)Line.OffsetY, (float)CurrentZIndex ), Quaternion.identity );
	}

	/// <summary>
	/// Needs a filled record with a SpriteObject whenever Image is set. It builds or updates the
	/// chosen mesh, binds the material and draws one mesh, then lowers CurrentZIndex and bumps the
	/// pass's renderer counter.
	/// </summary>
	public void Render( bool UseDrawMeshNow )
	{
		// Matches the record chosen for debugging. It is forced to white and emits silent log
		// checkpoints through the method.
		bool Debug = DrawIndex == UnityRenderer.Debug_LastDebugDrawnIndex;
		if ( Debug )
			DiffuseColor = ColorMath.White;
		if ( Debug )
			ZenmevelDebugging.ZenmevelDebugLog( "DelayedRenderer.Render:debug:2a", Verbosity.Silent );
		if ( Image == null )
			return;

		if ( Debug )
			ZenmevelDebugging.ZenmevelDebugLog( "DelayedRenderer.Render:debug:2b", Verbosity.Silent );
		// GetMaterial receives both the shader type and the pass, so the image picks the material.
		Material mat = Image.GetMaterial( this.FinalShaderType, UseDrawMeshNow );
		if ( mat == null )
			return;
		mat.mainTextureScale = new Vector2( Image.TextureScale, Image.TextureScale );

		// Inverse additive shaders get white vertex colors. Their real color goes to the material
		// color in the immediate pass, or to the property block's _Color in the queued pass.
		Color matUseColor = DiffuseColor;
		switch ( this.FinalShaderType )
		{
			case FinalShaderType.InverseAdditive:
			case FinalShaderType.InverseAdditiveWithAlpha:
				matUseColor = UnityEngine.Color.white;
				break;
		}

		Mesh ToRender = null;
		switch ( this.UVUseType )
		{
			case UVUseType.None:
				this.SpriteObject.InitMeshNone();
				ToRender = this.SpriteObject.MeshNone;
				this.SpriteObject.SetColorMeshNone( matUseColor );
				break;
			case UVUseType.Basic:
				this.SpriteObject.InitMeshBasic();
				// UVs are rebuilt when a flip changed or when either the cached or the new indexer
				// is non-null, so indexed sprites rebuild UVs on every draw and plain sprites only
				// on flip changes.
				if ( this.SpriteObject.BasicFlipX != FlipX || this.SpriteObject.BasicFlipY != FlipY
					|| this.SpriteObject.BasicIndexer != null || Indexer != null )
				{
					this.SpriteObject.BasicFlipX = FlipX;
					this.SpriteObject.BasicFlipY = FlipY;
					this.SpriteObject.BasicIndexer = Indexer;
					this.SpriteObject.SetUVsMeshBasic();
				}
				// Sizes are recomputed when exactly one of the two skew references is null, or
				// when both are set and not Equal.
				if ( ( this.SpriteObject.BasicSkews == null ) != ( BasicSkews == null ) || ( BasicSkews != null && !BasicSkews.Equals( this.SpriteObject.BasicSkews ) ) )
				{
					this.SpriteObject.BasicSkews = BasicSkews;
					this.SpriteObject.CalcSizeMeshBasic();
				}
				this.SpriteObject.SetColorMeshBasic( matUseColor );
				ToRender = this.SpriteObject.MeshBasic;
				break;
			case UVUseType.ExtendedTiled:
				// The extended mesh gets every parameter rewritten and both UVs and size
				// recalculated on each draw, with no change check.
				this.SpriteObject.InitMeshExtended();
				this.SpriteObject.BasicIndexer = null;
				if ( Indexer != null )
					this.SpriteObject.BasicIndexer = Indexer;
				this.SpriteObject.ExtendedDrawWidth = DrawWidth;
				this.SpriteObject.ExtendedDrawHeight = DrawHeight;
				this.SpriteObject.ExtendedUVX = UVX;
				this.SpriteObject.ExtendedUVY = UVY;
				this.SpriteObject.ExtendedFlipX = FlipX;
				this.SpriteObject.ExtendedFlipY = FlipY;
				this.SpriteObject.ExtendedTileType = TileType;
				this.SpriteObject.ExtendedFadeType = FadeType;
				this.SpriteObject.SetUVsMeshExtended( matUseColor );

				this.SpriteObject.BasicSkews = BasicSkews;
				this.SpriteObject.CalcSizeMeshExtended();

				ToRender = this.SpriteObject.MeshExtended;
				break;
		}

		if ( ToRender == null )
		{
			ZenmevelDebugging.ZenmevelDebugLog( "null mesh!", Verbosity.Displayed );
			return;
		}

		if ( Debug )
			ZenmevelDebugging.ZenmevelDebugLog( "DelayedRenderer.Render:debug:2c", Verbosity.Silent );

		Matrix4x4 m;
		if ( UseDrawMeshNow )
		{
			// Binding is skipped while image and shader stay the same as the last bound item. For
			// example, three sorted items sharing image 12 and the Normal shader cost one SetPass,
			// while HSV items rebind every time to apply their own hue.
			if ( this.GameImageID != LastGameImageIDForDrawMeshNow
				|| this.FinalShaderType != LastShaderTypeForDrawMeshNow || SetsHSV )
			{
				LastGameImageIDForDrawMeshNow = GameImageID;
				LastShaderTypeForDrawMeshNow = this.FinalShaderType;


				switch ( this.FinalShaderType )
				{
					case FinalShaderType.InverseAdditive:
					case FinalShaderType.InverseAdditiveWithAlpha:
						mat.color = DiffuseColor;
						break;
					default:
						mat.color = UnityEngine.Color.white;
						break;

				}
				
				if( SetsHSV )
					mat.SetFloat( "_HueShift", HueShift );
				// SetPass applies the color and hue set just above. The color is then returned to
				// white, so a later item that reuses this cached binding sees the pooled material
				// white.
				mat.SetPass( 0 );
				
				mat.color = UnityEngine.Color.white;

				LastDirect_MaterialSetCount++;
			}

			// The z translation is multiplied on the right, so it is applied in the mesh's local
			// space before BaseMatrix. Any scale or rotation in BaseMatrix therefore also acts on
			// the depth offset.
			m = BaseMatrix * Matrix4x4.TRS( new Vector3( 0, 0, (float)CurrentZIndex ), Quaternion.identity, Vector3.one );
			if ( Debug )
				ZenmevelDebugging.ZenmevelDebugLog( "DelayedRenderer.Render:debug:2d", Verbosity.Silent );
			Graphics.DrawMeshNow( ToRender, m );
			CurrentZIndex--;
			LastDirect_RendererCount++;
		}
		else
		{
			m = BaseMatrix * Matrix4x4.TRS( new Vector3( 0, 0, (float)CurrentZIndex ), Quaternion.identity, Vector3.one );
			ReusablePropertyBlock.Clear();

			switch ( this.FinalShaderType )
			{
				case FinalShaderType.InverseAdditive:
				case FinalShaderType.InverseAdditiveWithAlpha:
					ReusablePropertyBlock.AddColor( "_Color", DiffuseColor );
					break;
			}

			if ( SetsHSV )
				ReusablePropertyBlock.AddFloat( "_HueShift", HueShift );
			if ( Debug )
				ZenmevelDebugging.ZenmevelDebugLog( "DelayedRenderer.Render:debug:2e:" + this.DiffuseColor + ":" + this.HueShift + ":" + m, Verbosity.Silent );
			// Queued draw on layer 0, for all cameras (null camera), submesh 0, with per-item
			// color and hue carried by the property block rather than by the material.
			Graphics.DrawMesh( ToRender, m, mat, 0, null, 0, ReusablePropertyBlock );

			CurrentZIndex--;
			LastIndirect_RendererCount++;
		}
	}
	#endregion
}
