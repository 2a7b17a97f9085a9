using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This defines a subclass of AbstractZenmevelWindow that requires a lot less custom positioning logic.
/// </summary>
public abstract class CustomPositioningWindow : AbstractZenmevelWindow
{
	#region Custom positioning subclass

	/// <summary>
	/// Labels are pooled and reused across renders; only a new-game reinitialize removes them from
	/// the window's controls list.
	/// </summary>
	private readonly List<ZenmevelDoubleBufferedLabel> customPositioning_textLabels = new List<ZenmevelDoubleBufferedLabel>();
	private readonly List<ZenmevelLabel> customPositioning_iconLabels = new List<ZenmevelLabel>();
	/// <summary>
	/// Index of the next pooled text label to hand out; reset to 0 each pre-render so the pool is
	/// reused in order.
	/// </summary>
	private int customPositioning_nextTextLabelIndex = 0;
	//This is the first one of this batch we are using
	private int customPositioning_currentBatchFirstTextLabelIndex = 0;
	private int customPositioning_nextIconLabelIndex = 0;
	//This is the first one of this batch we are using
	private int customPositioning_currentBatchFirstIconLabelIndex = 0;
	/// <summary>
	/// Running bottom edge of everything placed outside a row; only ever grows while placing,
	/// except through SkipHeight and EndRow.
	/// </summary>
	private int customPositioning_currentY = 0;

	/*
		The next group of fields contain info about a row that is currently being constructed (assuming that customPositioning_inRow is true).
		*/
	private bool customPositioning_inRow = false;
	//This is where other rows would end
	private int customPositioning_yToPutNextControlAtAfterEndingCurrentRow = 0;
	//This is where this row's next control would go
	private int customPositioning_xToPutNextControlAtDuringCurrentRow = 0;

	/*
		The next group of fields contain info about a vertical group that is currently being constructed (assuming that customPositioning_inVerticalGroupWithinRow is true).
		A vertical group is a set of things stacked within a column of a row.
		*/
	private bool customPositioning_inVerticalGroupWithinRow = false;
	//This is where the next vertical group would go
	private int customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = 0;
	//This is where this vertical group's next control would go
	private int customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = 0;

	//A helper that is always updated the last time any control was positioned within this window
	private Rect customPositioning_lastPositionedControlBounds = ZenmevelRectangle.UnityRect_Empty;

	/// <summary>
	/// Brown acts as the "no default set" marker, so a default color of exactly Brown is never
	/// applied to reused text labels.
	/// </summary>
	private Color customPositioning_defaultColor = ColorMath.Brown;

	public enum CustomPositioning_Justification
	{
		Center,
		Left,
		Right,
		LeftJustifiedAgainstLastControlCenterVertically,
		LeftJustifiedAgainstLastControlAlignVertically,
		BottomJustifiedAgainstLastControl,
		TopJustifiedAgainstLastControl,
	}

	public CustomPositioningWindow()
		: base()
	{
	}

	/// <summary>
	/// A new game drops every pooled label from the window, so the next render builds fresh ones.
	/// </summary>
	protected override void SubclassReinitializeForNewGame()
	{
		CustomPositioning_Reinitialize(true);
	}

	protected override void SubclassInit()
	{
		// Positions come from the CustomPositioning calls, so the base class auto layout must stay
		// off or it would move the controls.
		autoLayoutEnabled = false;
	}

	protected override bool SubclassPreRender()
	{
		// Every frame starts by hiding and resetting all pooled labels, so a label not requested
		// again this frame stays invisible.
		CustomPositioning_Reinitialize( false );
		return true;
	}

	private void CustomPositioning_Reinitialize(bool RemoveControlsFromMemory)
	{
		ZenmevelDoubleBufferedLabel control;
		// When removing, the index is stepped back after RemoveAt so the element that shifted into
		// slot i is not skipped.
		for (int i = 0; i < customPositioning_textLabels.Count; i++)
		{
			control = customPositioning_textLabels[i];
			if (RemoveControlsFromMemory)
			{
				controls.Remove(control);
				customPositioning_textLabels.RemoveAt(i);
				i--;
			}
			else
			{
				control.IsVisible = false;
				control.IsEnabled = false;
				// Reused labels must lose their old size, font, style, buffered text, mouseover
				// and color, or the last frame's state leaks into this one.
				control.childBounds = ZenmevelRectangle.UnityRect_Empty;
				control.SetFontType(BitmapFontType.ZektonWhiteSmall, 14f);
				control.CustomBoxStyle = null;
				control.Buffer.EnsureResetForNextUpdate();
				control.SetMouseoverDelegate( null );
				if (customPositioning_defaultColor != ColorMath.Brown)
					control.InnerColor = customPositioning_defaultColor;
			}
		}
		customPositioning_nextTextLabelIndex = 0;

		ZenmevelLabel imageControl;
		for (int i = 0; i < customPositioning_iconLabels.Count; i++)
		{
			imageControl = customPositioning_iconLabels[i];
			if (RemoveControlsFromMemory)
			{
				controls.Remove(imageControl);
				customPositioning_iconLabels.RemoveAt(i);
				i--;
			}
			else
			{
				imageControl.IsVisible = false;
				imageControl.IsEnabled = false;
				imageControl.childBounds = ZenmevelRectangle.UnityRect_Empty;
				imageControl.InnerColor = ColorMath.White;
				imageControl.SetMouseoverDelegate( null );
			}
		}
		customPositioning_nextIconLabelIndex = 0;

		// Batch starts at index 0 after reset, so the batch bounds and offset helpers cover
		// everything drawn this frame until a new batch begins.
		CustomPositioning_PrepareForNewBatch();
	}

	private void CustomPositioning_PrepareForNewBatch()
	{
		customPositioning_currentBatchFirstTextLabelIndex = customPositioning_nextTextLabelIndex;
		customPositioning_currentBatchFirstIconLabelIndex = customPositioning_nextIconLabelIndex;

		customPositioning_currentY = 0;

		customPositioning_inRow = false;
		customPositioning_yToPutNextControlAtAfterEndingCurrentRow = 0;
		customPositioning_xToPutNextControlAtDuringCurrentRow = 0;

		customPositioning_inVerticalGroupWithinRow = false;
		customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = 0;
		customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = 0;

		customPositioning_lastPositionedControlBounds = ZenmevelRectangle.UnityRect_Empty;
	}

	public ZenmevelDoubleBufferedLabel CustomPositioning_GetNextTextLabel()
	{
		ZenmevelDoubleBufferedLabel control;
		// The pool grows only when every existing label is already in use this frame; otherwise
		// the next idle one is reused.
		if (customPositioning_textLabels.Count == customPositioning_nextTextLabelIndex)
		{
			// Created size 20x20 is a placeholder; callers are expected to size it before
			// positioning.
			control = AddDoubleBufferedLabel(20, 20, BitmapFontType.ZektonWhiteBold, 13f);
			customPositioning_textLabels.Add(control);
		}
		ZenmevelDoubleBufferedLabel toReturn = customPositioning_textLabels[customPositioning_nextTextLabelIndex];
		toReturn.IsVisible = true;
		toReturn.IsEnabled = true;
		customPositioning_nextTextLabelIndex++;
		return toReturn;
	}

	/// <summary>
	/// Given a text label, measure its text and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeTextLabel(ZenmevelDoubleBufferedLabel TextLabel)
	{
		return TextLabel.SizeTextLabel( Bounds );
	}

	/// <summary>
	/// Given a text label, measure its text and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeTextLabel(ZenmevelDoubleBufferedLabel TextLabel, int MinWidth)
	{
		return TextLabel.SizeTextLabel(Bounds, MinWidth);
	}

	/// <summary>
	/// Given a text label, measure its text and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeTextLabel(ZenmevelDoubleBufferedLabel TextLabel, int MinWidth, int MaxWidth)
	{
		return TextLabel.SizeTextLabel(MinWidth, MaxWidth);
	}

	/// <summary>
	/// Given a text label, measure its text and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public void CustomPositioning_SizeTextLabel(ZenmevelLabel TextLabel)
	{
		TextLabel.SetSizeToText();
	}

	public ZenmevelLabel CustomPositioning_GetNextIconLabel()
	{
		ZenmevelLabel control;
		if (customPositioning_iconLabels.Count == customPositioning_nextIconLabelIndex)
		{
			control = AddLabel(20, 20, "");
			customPositioning_iconLabels.Add(control);
			//when we create a new one it will put it at the END, due to how
			//AbstractZenmevelWindow is architected. That is generally fine... except for
			//the case when we just did SubclassReinitializeForNewGame followed by a pre render.
			//In that case, we need to still make sure the icons come first.
			if (customPositioning_textLabels.Count > 0)
			{
				controls.Remove(control);
				controls.Insert(controls.IndexOf(customPositioning_textLabels[0]), control);
			}
		}
		ZenmevelLabel toReturn = customPositioning_iconLabels[customPositioning_nextIconLabelIndex];
		// Text and image are cleared on every hand-out, so callers must set the image before
		// calling SizeIconLabel, which reads Image without a null check.
		toReturn.SetText("");
		toReturn.Image = null;
		toReturn.IsVisible = true;
		toReturn.IsEnabled = true;
		customPositioning_nextIconLabelIndex++;
		return toReturn;
	}

	/// <summary>
	/// Given an image label, measure its icon and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeIconLabel(ZenmevelLabel IconLabel)
	{
		return CustomPositioning_SizeIconLabel(IconLabel, -1, -1);
	}

	/// <summary>
	/// Given an image label, measure its icon and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeIconLabel(ZenmevelLabel IconLabel, int MaxHeight)
	{
		return CustomPositioning_SizeIconLabel(IconLabel, -1, MaxHeight);
	}

	/// <summary>
	/// Given an image label, measure its icon and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeIconLabel(ZenmevelLabel IconLabel, int MaxWidth, int MaxHeight)
	{
		ZenmevelSize toReturn;
		toReturn.Width = IconLabel.Image.SpriteWidth;
		toReturn.Height = IconLabel.Image.SpriteHeight;

		// A limit of zero or less means unbounded; the one and two argument overloads pass -1 for
		// this. Clamping each side alone can change the aspect ratio, e.g. 64x32 with MaxWidth 32
		// becomes 32x32.
		if (MaxWidth > 0 && toReturn.Width > MaxWidth)
			toReturn.Width = MaxWidth;
		if (MaxHeight > 0 && toReturn.Height > MaxHeight)
			toReturn.Height = MaxHeight;

		IconLabel.childBounds.width = toReturn.Width;
		IconLabel.childBounds.height = toReturn.Height;
		IconLabel.TextureScale = 1f;
		IconLabel.UseTextureScale = false;
		return toReturn;
	}


	/// <summary>
	/// Given an image label, measure its icon and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeIconLabelOnlyIfIncreasing(ZenmevelLabel IconLabel)
	{
		ZenmevelSize toReturn;
		toReturn.Width = IconLabel.Image.SpriteWidth;
		toReturn.Height = IconLabel.Image.SpriteHeight;

		// Keeps the larger of the current bounds and the sprite size per axis, e.g. bounds 40x10
		// with a 32x32 sprite gives 40x32.
		if ( IconLabel.childBounds.width > toReturn.Width )
			toReturn.Width = Mathf.RoundToInt( IconLabel.childBounds.width );
		if ( IconLabel.childBounds.height > toReturn.Height )
			toReturn.Height = Mathf.RoundToInt( IconLabel.childBounds.height );

		IconLabel.childBounds.width = toReturn.Width;
		IconLabel.childBounds.height = toReturn.Height;
		IconLabel.TextureScale = 1f;
		IconLabel.UseTextureScale = false;
		return toReturn;
	}

	/// <summary>
	/// Given an image label, measure its icon and set the child bounds to be the appropriate size.
	/// Callers STILL need to actually position the control using CustomPositioning_PositionControl;
	/// this just sets the size of it.
	/// </summary>
	public ZenmevelSize CustomPositioning_SizeScaledIconLabel(ZenmevelLabel IconLabel, float Scale)
	{
		// Exact 1 takes the unscaled path so texture scaling stays off for the common case.
		if (Scale == 1f) //if this is the default case, just call out to CustomPositioning_SizeIconLabel()
			return CustomPositioning_SizeIconLabel(IconLabel);
		else
		{
			ZenmevelSize toReturn;
			toReturn.Width = IconLabel.Image.SpriteWidth;
			toReturn.Height = IconLabel.Image.SpriteHeight;

			// Truncates toward zero: a 25 pixel sprite at scale 0.5 becomes 12, not 13.
			toReturn.Width = (int)(toReturn.Width * Scale);
			toReturn.Height = (int)(toReturn.Height * Scale);

			IconLabel.childBounds.width = toReturn.Width;
			IconLabel.childBounds.height = toReturn.Height;
			IconLabel.TextureScale = Scale;
			IconLabel.UseTextureScale = true;
			return toReturn;
		}
	}

	public void CustomPositioning_PositionControl(AbstractZenmevelControl Control, CustomPositioning_Justification JustificationToUse)
	{
		// The control's size must already be set, since justification reads its width and height.
		CustomPositioning_PositionControlJustifyHelper(Control, JustificationToUse, null);

		int bottomOfControl = (int)Control.childBounds.yMax;
		int rightOfControl = (int)Control.childBounds.xMax;

		// Tracks how far this placement extends: outside a row it advances the running Y; in a row
		// it widens the row and deepens its bottom; in a vertical group it widens the group and
		// deepens the column.
		if (!customPositioning_inRow)
		{
			if (customPositioning_currentY < bottomOfControl)
				customPositioning_currentY = bottomOfControl;
		}
		else
		{
			// Y is only ever raised here, so a short control never pulls the next line up over a
			// taller one.
			if (!customPositioning_inVerticalGroupWithinRow)
			{
				if (customPositioning_yToPutNextControlAtAfterEndingCurrentRow < bottomOfControl)
					customPositioning_yToPutNextControlAtAfterEndingCurrentRow = bottomOfControl;
				if (customPositioning_xToPutNextControlAtDuringCurrentRow < rightOfControl)
					customPositioning_xToPutNextControlAtDuringCurrentRow = rightOfControl;
			}
			else
			{
				if (customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow < rightOfControl)
					customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = rightOfControl;
				if (customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow < bottomOfControl)
					customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = bottomOfControl;
			}
		}
	}

	private void CustomPositioning_PositionControlJustifyHelper(AbstractZenmevelControl Control, CustomPositioning_Justification JustificationToUse, AbstractZenmevelControl OtherControl)
	{
		int xToUse = 0;
		int yToUse = customPositioning_currentY;

		// In a row, left and center justification start from the row's current x; otherwise they
		// start at 0.
		if (customPositioning_inRow)
			xToUse = customPositioning_xToPutNextControlAtDuringCurrentRow;
		if (customPositioning_inVerticalGroupWithinRow)
			yToUse = customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow;

		switch (JustificationToUse)
		{
			case CustomPositioning_Justification.Center:
				// Centers in the space right of xToUse, e.g. window width 400, xToUse 100, control
				// width 50 gives x = 100 + 150 - 25 = 225.
				Control.childBounds.x = xToUse + (Bounds.width - xToUse) / 2 - Control.childBounds.width / 2;
				// The first three justifications use the vertical group's Y when in a group, and
				// the running Y otherwise.
				Control.childBounds.y = yToUse;
				break;
			case CustomPositioning_Justification.Left:
				Control.childBounds.x = xToUse;
				Control.childBounds.y = yToUse;
				break;
			case CustomPositioning_Justification.Right:
				Control.childBounds.x = Bounds.width - Control.childBounds.width;
				Control.childBounds.y = yToUse;
				break;
			case CustomPositioning_Justification.LeftJustifiedAgainstLastControlAlignVertically:
				// The four pixels are the gap between side-by-side controls; before anything is
				// placed in a batch the last bounds are empty, so the control lands relative to
				// them.
				Control.childBounds.x = customPositioning_lastPositionedControlBounds.xMax + 4; //some padding
				Control.childBounds.y = customPositioning_lastPositionedControlBounds.yMin;
				break;
			case CustomPositioning_Justification.LeftJustifiedAgainstLastControlCenterVertically:
				Control.childBounds.x = customPositioning_lastPositionedControlBounds.xMax + 4; //some padding
				// Middles line up, e.g. last control y 10 height 40 and this one height 20 gives y
				// = 10 + 20 - 10 = 20.
				Control.childBounds.y = (customPositioning_lastPositionedControlBounds.yMin + (customPositioning_lastPositionedControlBounds.height / 2)) - (Control.childBounds.height / 2);
				break;
			case CustomPositioning_Justification.BottomJustifiedAgainstLastControl:
				Control.childBounds.x = customPositioning_lastPositionedControlBounds.x;
				Control.childBounds.y = customPositioning_lastPositionedControlBounds.yMax;
				break;
			case CustomPositioning_Justification.TopJustifiedAgainstLastControl:
				Control.childBounds.x = customPositioning_lastPositionedControlBounds.x;
				Control.childBounds.y = customPositioning_lastPositionedControlBounds.y - Control.childBounds.height;
				break;
		}

		// Stored after every placement so the AgainstLastControl justifications chain from
		// whatever was placed just before.
		customPositioning_lastPositionedControlBounds = Control.childBounds;
	}

	public void CustomPositioning_BeginRow()
	{
		customPositioning_inRow = true;
		customPositioning_xToPutNextControlAtDuringCurrentRow = 0;
		// A row's bottom starts at the current Y, so an empty row leaves Y unchanged when it ends.
		customPositioning_yToPutNextControlAtAfterEndingCurrentRow = customPositioning_currentY;
	}

	public void CustomPositioning_EndRow()
	{
		customPositioning_inRow = false;
		// The next row begins under the tallest control of this one.
		customPositioning_currentY = customPositioning_yToPutNextControlAtAfterEndingCurrentRow;

		customPositioning_yToPutNextControlAtAfterEndingCurrentRow = 0;
		customPositioning_xToPutNextControlAtDuringCurrentRow = 0;
	}

	public void CustomPositioning_BeginVerticalGroupWithinRow()
	{
		customPositioning_inVerticalGroupWithinRow = true;
		customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = customPositioning_currentY;
		// The group begins at the row's current x, and its right edge grows as controls are added;
		// ending the group moves the row's x there.
		customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = customPositioning_xToPutNextControlAtDuringCurrentRow;
	}

	public void CustomPositioning_EndVerticalGroupWithinRow()
	{
		customPositioning_inVerticalGroupWithinRow = false;
		customPositioning_xToPutNextControlAtDuringCurrentRow = customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow;
		customPositioning_xToPutNextControlAtAfterEndingCurrentVerticalGroupWithinRow = 0;
		customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow = 0;
	}

	public void CustomPositioning_SkipHeight( int AmountToSkip )
	{
		// SkipHeight throws in a row, so the vertical group branch below is reached only when a
		// group is open without a row.
		if ( customPositioning_inRow )
			throw new System.Exception("SkipHeight not supported while in a row");
		if ( customPositioning_inVerticalGroupWithinRow)
			customPositioning_yToPutNextControlAtDuringCurrentVerticalGroupWithinRow += AmountToSkip;
		else
			customPositioning_currentY += AmountToSkip;
	}

	public void CustomPositioning_SkipWidth( int AmountToSkip )
	{
		// SkipWidth is only allowed inside a row; both failure messages say SkipHeight although
		// they come from SkipWidth.
		if ( customPositioning_inRow )
			customPositioning_xToPutNextControlAtDuringCurrentRow += AmountToSkip;
		else
		{
			if ( customPositioning_inVerticalGroupWithinRow )
				throw new System.Exception("SkipHeight not supported while in a vertical group within a row");
			throw new System.Exception("SkipHeight not supported while not in a row");
		}
	}

	public ZenmevelRectangle CustomPositioning_GetBoundsOfAllCustomPositioningTextAndIconLabelsInCurrentBatch()
	{
		ZenmevelRectangle toReturn = ZenmevelRectangle.AllZerosInstance;
		// The flag is true once a first rectangle exists; it starts false so the first label's
		// bounds replace the all-zero start instead of being unioned with the origin.
		bool isFirst = false;
		AbstractZenmevelControl control;
		for ( int i = customPositioning_currentBatchFirstTextLabelIndex; i < customPositioning_nextTextLabelIndex; i++ )
		{
			control = customPositioning_textLabels[i];
			if ( isFirst )
				toReturn = toReturn.GetUnionWith( ZenmevelRectangle.FromUnityRect( control.childBounds ) );
			else
			{
				toReturn = ZenmevelRectangle.FromUnityRect( control.childBounds );
				isFirst = true;
			}
		}
		for ( int i = customPositioning_currentBatchFirstIconLabelIndex; i < customPositioning_nextIconLabelIndex; i++ )
		{
			control = customPositioning_iconLabels[i];
			if ( isFirst )
				toReturn = toReturn.GetUnionWith( ZenmevelRectangle.FromUnityRect( control.childBounds ) );
			else
			{
				toReturn = ZenmevelRectangle.FromUnityRect( control.childBounds );
				isFirst = true;
			}
		}
		// With no labels in the batch, the all-zero rectangle comes back.
		return toReturn;
	}

	/// <summary>
	/// Moves only labels handed out since the current batch began, so a batch can be laid out at
	/// 0,0 and shifted into place afterwards.
	/// </summary>
	public void CustomPositioning_MoveAllTextAndIconLabelsInCurrentBatchByOffset( ZenmevelPoint Offset )
	{
		AbstractZenmevelControl control;
		for ( int i = customPositioning_currentBatchFirstTextLabelIndex; i < customPositioning_nextTextLabelIndex; i++ )
		{
			control = customPositioning_textLabels[i];
			control.childBounds.x += Offset.X;
			control.childBounds.y += Offset.Y;
		}
		for ( int i = customPositioning_currentBatchFirstIconLabelIndex; i < customPositioning_nextIconLabelIndex; i++ )
		{
			control = customPositioning_iconLabels[i];
			control.childBounds.x += Offset.X;
			control.childBounds.y += Offset.Y;
		}
	}

	public void CustomPositioning_SetDefaultLabelColor(Color NewColor)
	{
		customPositioning_defaultColor = NewColor;
	}

	/// <summary>
	/// Later placements start again from Y 0 and their bounds are measured apart from earlier
	/// batches, while earlier labels stay visible.
	/// </summary>
	public void CustomPositioning_BeginNewControlBatch()
	{
		CustomPositioning_PrepareForNewBatch();
	}

	#endregion
}
