/*
 * Pools 9-part sprite draw requests and later draws them immediately. GetNextFree hands out
 * instances from a static list by a running index, adding one when the list is exhausted, and adds
 * each handed-out instance to the per-layer list in DelayedRenderer. ResetUsage rewinds that index
 * so the same instances are reused. RenderUseDrawMeshNow culls requests that lie off screen, fills
 * a mesh taken from a second pool and draws it with Graphics.DrawMeshNow, setting a material pass
 * only when the image changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Delayed9PartSprite
{
  /// <summary>
  /// Position of this instance in baseList, fixed at construction.
  /// </summary>
  public int DelayedIndex = 0;
  /// <summary>
  /// -1 means nothing has been handed out, so the first GetNextFree call yields index 0.
  /// </summary>
  private static int lastUsedIndex = -1;
  private static List<Delayed9PartSprite> baseList = new List<Delayed9PartSprite>();
  public static void ResetUsage()
  {
    Delayed9PartSprite.lastUsedIndex = -1;
  }

  public static Delayed9PartSprite GetNextFree(DrawLayer Layer)
  {
    // The index never runs more than one past Count, so each call appends at most one instance;
    // e.g. with 3 pooled and the index at 2, this makes it 3 and a fourth instance is created.
    ++Delayed9PartSprite.lastUsedIndex;
    if (Delayed9PartSprite.lastUsedIndex >= Delayed9PartSprite.baseList.Count)
    {
      Delayed9PartSprite instance = new Delayed9PartSprite(Delayed9PartSprite.lastUsedIndex);
      Delayed9PartSprite.baseList.Add(instance);
    }
    Delayed9PartSprite sprite = Delayed9PartSprite.baseList[Delayed9PartSprite.lastUsedIndex];
    // A reused entry would otherwise keep the previous request; with Def null,
    // RenderUseDrawMeshNow returns at once until Set9PartMeshToDisplay is called again.
    sprite.Def = null;
    // The layer's integer value indexes DelayedRenderer's per-layer lists.
    DelayedRenderer.listsByDrawLayer[(int) Layer].Sprite9Parts.Add(sprite);
    return sprite;
  }

  public Delayed9PartSprite(int DelayedIndex) => this.DelayedIndex = DelayedIndex;

  private Sprite9PartMeshDefinition Def;
  private float X;
  private float Y;
  private int Width;
  private int Height;
  private Color DiffuseColor;

  /// <summary>
  /// Only stores the values; the mesh is built from them when RenderUseDrawMeshNow runs.
  /// </summary>
  public void Set9PartMeshToDisplay(
    Sprite9PartMeshDefinition Def,
    float X,
    float Y,
    int Width,
    int Height,
    Color DiffuseColor)
  {
    this.Def = Def;
    this.X = X;
    this.Y = Y;
    this.Width = Width;
    this.Height = Height;
    this.DiffuseColor = DiffuseColor;
  }

  /// <summary>
  /// Same reuse-or-grow scheme as GetNextFree, driven by the public CurrentSprite9PartIndex, which
  /// this class never resets.
  /// </summary>
  public static Sprite9PartMesh GetNextSprite9PartMesh()
  {
    ++Delayed9PartSprite.CurrentSprite9PartIndex;
    if (Delayed9PartSprite.CurrentSprite9PartIndex < Delayed9PartSprite.sn9Parts.Count)
      return Delayed9PartSprite.sn9Parts[Delayed9PartSprite.CurrentSprite9PartIndex];
    Sprite9PartMesh instance = new Sprite9PartMesh();
    Delayed9PartSprite.sn9Parts.Add(instance);
    return instance;
  }

  public static int CurrentSprite9PartIndex = -1;
  private static List<Sprite9PartMesh> sn9Parts = new List<Sprite9PartMesh>();

  public void RenderUseDrawMeshNow(int CurrentZIndex)
  {
    // Culls by the stored rectangle, without the definition's offsets; e.g. X = -50 with Width =
    // 40 gives -10 < 0, so nothing is drawn.
    if (this.Def == null)
      return;
    if ((double) this.X > (double) Game.Instance.ActualWidth)
      return;
    if ((double) this.Y > (double) Game.Instance.ActualHeight)
      return;
    if ((double) this.X + (double) this.Width < 0.0)
      return;
    if ((double) this.Y + (double) this.Height < 0.0)
      return;
    // A pooled mesh is taken before the image and material checks, so an early return below still
    // uses up one mesh slot.
    Sprite9PartMesh nextSprite9PartMesh = Delayed9PartSprite.GetNextSprite9PartMesh();
    // The offsets are applied with opposite signs: OffsetX is added to X, OffsetY is subtracted
    // from Y.
    nextSprite9PartMesh.SetFromDefinition(this.Def, this.DiffuseColor, this.X + this.Def.OffsetX, this.Y - this.Def.OffsetY, this.Width, this.Height);
    if (!(this.Def.Image != null) || !(this.Def.Image.Texture != null))
      return;
    UnityEngine.Material material = this.Def.Image.GetMaterial(FinalShaderType.Normal, true);
    if (material == null)
      return;
    // SetPass runs only when the image differs from the last immediate draw;
    // LastDirect_MaterialSetCount counts the passes actually set.
    if (this.Def.Image.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow)
    {
      this.Def.Image.GetMaterial(FinalShaderType.Normal, true).SetPass(0);
      ++DelayedRenderer.LastDirect_MaterialSetCount;
    }
    // X and Y of the translation stay zero; only CurrentZIndex is passed as depth.
    Graphics.DrawMeshNow(nextSprite9PartMesh.mesh, new Vector3(0.0f, 0.0f, (float) CurrentZIndex), Quaternion.identity);
    // Recorded after drawing so the next immediate draw of the same image can skip SetPass.
    DelayedRenderer.LastGameImageIDForDrawMeshNow = this.Def.Image.ID;
  }
}
