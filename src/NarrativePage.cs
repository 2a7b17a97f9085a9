/*
 * Holds one narrative page: background and top-centre images, text with its box style and
 * placement, opt-out choice, music and group. Pages are made by Create or DeserializeFrom, and
 * both load images through SetBackgroundImage. RenderPage draws the backdrop, the cropped
 * top-centre image and the first NumberOfCharactersToShow characters of the text. It also reports
 * through DrewFullTextLastFrame whether the whole text was shown. ResetNonsimStuff restarts the
 * text reveal, and QueueUnloadImages hands the loaded images to NarrativeSceneHandler for
 * unloading.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

    public class NarrativePage
    {
        #region simple data, only generic types allowed! :
        public string BackgroundImageName = ""; //size @1900x1080 max
        public string TopCenterImageName = ""; //size @512x512 max
        public string Text = ""; //do NOT put the < character in here, as it will break the UI!
        /// <summary>
        /// X and Y are measured from the screen's bottom-left corner. RenderPage converts Y to a
        /// top-left screen position.
        /// </summary>
        public ZenmevelRectangle TextAreaWithXYFromBottomLeft;
        public NarrativeBackgroundBoxStyle TextBackgroundBox;
        public OptOutType OptOutType;
        public string OptOutString = ""; //only used if OptOutType == Custom_Option_Activated
        public NarrativeGUILayoutStyle GUILayout;
        public NarrativePageGroup Group = NarrativePageGroup.None;

        /// <summary>
        /// At 0.03 seconds per character, text is revealed at about 33 characters per second.
        /// </summary>
        public const float SECONDS_PER_CHARACTER = 0.03f;
        #endregion

        #region complex data, including mirror stuff
        public MusicTypeData Music;
        #endregion

        #region UI data
        public const float TextSize = 14; //IMPORTANT: NOT ADJUSTED PER RESOLUTION
        public const BitmapFontType TextFont = BitmapFontType.ZektonWhiteBoldForParagraphs;

        public GameImage BackgroundImage;
        public GameImage TopCenterImage;

        /// <summary>
        /// These three nonsim fields track the text reveal. ResetNonsimStuff returns them to zero
        /// and false.
        /// </summary>
        public float SecondsSinceLastCharacterAdded = 0; //nonsim
        public int NumberOfCharactersToShow = 0; //nonsim
        public bool DrewFullTextLastFrame = false; //nonsim

        public void ResetNonsimStuff()
        {
            SecondsSinceLastCharacterAdded = 0;
            NumberOfCharactersToShow = 0;
            DrewFullTextLastFrame = false;
        }
        #endregion

        #region methods
        /// <summary>
        /// Pages are built only through Create or DeserializeFrom, so images are always loaded
        /// after the fields are set.
        /// </summary>
        private NarrativePage()
        {
            
        }
        /// <summary>
        /// The top-centre image is not a parameter here. It is set afterwards through the chained
        /// SetTopCenterImageName.
        /// </summary>
        public static NarrativePage Create(string BackgroundImageName, string Text,
            ZenmevelRectangle TextAreaWithXYFromBottomLeft, NarrativeBackgroundBoxStyle TextBackgroundBox,
            OptOutType OptOutType, NarrativeGUILayoutStyle GUILayout, MusicTypeData Music, string OptOutString,
            NarrativePageGroup Group)
        {
            NarrativePage nature = new NarrativePage();

            nature.BackgroundImageName = BackgroundImageName;
            nature.Text = Text;
            nature.TextAreaWithXYFromBottomLeft = TextAreaWithXYFromBottomLeft;
            nature.TextBackgroundBox = TextBackgroundBox;
            nature.OptOutType = OptOutType;
            nature.GUILayout = GUILayout;
            nature.Music = Music;
            nature.OptOutString = OptOutString;
            nature.Group = Group;
            nature.SetBackgroundImage();
            return nature;
        }
        /// <summary>
        /// Returns the same page so the call can be chained after Create. SetBackgroundImage loads
        /// both images again, including the background.
        /// </summary>
        public NarrativePage SetTopCenterImageName(string Value)
        {
            this.TopCenterImageName = Value;
            SetBackgroundImage();
            return this;
        }
        /// <summary>
        /// The write order must match DeserializeFrom exactly. Music is stored as its type number,
        /// and DeserializeFrom maps it back through MusicTypeData.Lookup.
        /// </summary>
        public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
        {
           Buffer.AddItem(BackgroundImageName);
           Buffer.AddItem(TopCenterImageName);
           Buffer.AddItem(Text);
           Buffer.AddItem(TextAreaWithXYFromBottomLeft.X);
           Buffer.AddItem(TextAreaWithXYFromBottomLeft.Y);
           Buffer.AddItem(TextAreaWithXYFromBottomLeft.Width);
           Buffer.AddItem(TextAreaWithXYFromBottomLeft.Height);
           Buffer.AddItem((int)TextBackgroundBox);
           Buffer.AddItem((int)OptOutType);
           Buffer.AddItem((int)GUILayout);
           Buffer.AddItem((int)Music.Type);
           Buffer.AddItem(OptOutString);
           Buffer.AddItem((int)Group);
        }
        public static NarrativePage DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
        {
            NarrativePage nature = new NarrativePage();
            nature.BackgroundImageName = InputBuffer.ReadString();
            // Saves older than version 76 have no top-centre image name, so it stays an empty
            // string.
            if (DeserializingWorldVersion >= WorldSerializationVersion._76_TopCenterImageName)
                nature.TopCenterImageName = InputBuffer.ReadString();
            nature.Text = InputBuffer.ReadString();
            nature.TextAreaWithXYFromBottomLeft.X = InputBuffer.ReadInt32();
            nature.TextAreaWithXYFromBottomLeft.Y = InputBuffer.ReadInt32();
            nature.TextAreaWithXYFromBottomLeft.Width = InputBuffer.ReadInt32();
            nature.TextAreaWithXYFromBottomLeft.Height = InputBuffer.ReadInt32();
            nature.TextBackgroundBox = (NarrativeBackgroundBoxStyle)InputBuffer.ReadInt32();
            nature.OptOutType = (OptOutType)InputBuffer.ReadInt32();
            nature.GUILayout = (NarrativeGUILayoutStyle)InputBuffer.ReadInt32();
            nature.Music = MusicTypeData.Lookup[InputBuffer.ReadInt32()];
            nature.OptOutString = InputBuffer.ReadString();
            // Saves older than version 75 have no group, so it stays NarrativePageGroup.None.
            if (DeserializingWorldVersion >= WorldSerializationVersion._75_NarrativePageGroups)
                nature.Group = (NarrativePageGroup)InputBuffer.ReadInt32();

            nature.SetBackgroundImage(); //preload it
            return nature;
        }
        /// <summary>
        /// Only non-empty names are loaded. The background is loaded at size 1920 and the
        /// top-centre image at 512, both compressed and clamped.
        /// </summary>
        private void SetBackgroundImage()
        {
            if (BackgroundImageName != "")
            {
                string atlasPath = "";
                BackgroundImage = Game.Instance.LoadImage(atlasPath + BackgroundImageName,
                    1920, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
            }

            if (TopCenterImageName != "")
            {
                string atlasPath = "";
                TopCenterImage = Game.Instance.LoadImage(atlasPath + TopCenterImageName,
                    512, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
            }
        }
        #endregion

        #region UI-only-related stuff
        /// <summary>
        /// The all-zeros value means the bounds have not been found yet. It is computed on the
        /// first render, and a fully transparent image keeps it at zero, so that image is never
        /// drawn.
        /// </summary>
        private ZenmevelRectangle topCenterNonTransparentBounds = ZenmevelRectangle.AllZerosInstance;
        public void RenderPage(UnityRenderer R)
        {
            // This flag starts true and is cleared only when the text is cut short, so a page with
            // no text also counts as fully drawn.
            DrewFullTextLastFrame = true;

            //background image
            if (this.BackgroundImage != null)
            {
                //if the background image is smaller than 1920x1080, fill the whole screen with the
                //main menu backdrop first, and then draw the image centered on top of it
                if (BackgroundImage.SpriteWidth < 1920 || BackgroundImage.SpriteHeight < 1080)
                {
                    // A smaller background is placed centred over the full-screen main menu
                    // backdrop so the screen edges are not left empty.
                    Game.Instance.DrawSingleWholeScreenBackgroundImage(R, Game.imgMainMenu, DrawLayer.PreGUI_FreestandingStuffUnsorted);
                    Game.Instance.DrawSingleScreenBackgroundImageCentered(R, BackgroundImage, ColorMath.White,
                        DrawLayer.PreGUI_FreestandingStuffUnsorted);
                }
                else
                    Game.Instance.DrawSingleWholeScreenBackgroundImage(R, BackgroundImage, DrawLayer.PreGUI_FreestandingStuffUnsorted);
            }
            if (this.TopCenterImage != null)
            {
                if (this.topCenterNonTransparentBounds.Equals(ZenmevelRectangle.AllZerosInstance))
                    this.topCenterNonTransparentBounds = ColorMath.FindBoundsOfNonTransparentPixels(TopCenterImage);
                if (!this.topCenterNonTransparentBounds.Equals(ZenmevelRectangle.AllZerosInstance))
                {
                    // Only the non-transparent area found above is drawn, on a dark panel, with 25
                    // and 220 passed as placement values.
                    Game.Instance.DrawSingleScreenBackgroundImageCentered(R, 25, 220,
                    TopCenterImage, ColorMath.White, topCenterNonTransparentBounds,
                    Game.defPanelDark, DrawLayer.MetaMapNodeFactionIconsUnsorted);
                }
            }

            //text
            if (Text.Length > 0 && Text.Length != 0)
            {
                string toDraw = Text;
                // For example, with 100 characters of text and NumberOfCharactersToShow at 40,
                // only the first 40 are drawn and the flag is cleared.
                if (this.NumberOfCharactersToShow < toDraw.Length)
                {
                    toDraw = toDraw.Substring(0, this.NumberOfCharactersToShow);
                    DrewFullTextLastFrame = false;
                }

                //the background box for the text
                Sprite9PartMeshDefinition definitionToUse = null;
                // Any other box style leaves definitionToUse null, so no box is drawn behind the
                // text.
                switch (TextBackgroundBox)
                {
                    case NarrativeBackgroundBoxStyle.Normal:
                        definitionToUse = Game.defPanel;
                        break;
                    case NarrativeBackgroundBoxStyle.Dark:
                        definitionToUse = Game.defPanelDark;
                        break;
                }
                int x = this.TextAreaWithXYFromBottomLeft.X;
                // This converts the bottom-left Y to a top-edge screen Y. For example, a height of
                // 1080 with Y 100 and box height 200 gives y = 780.
                int y = Game.Instance.ActualHeight - this.TextAreaWithXYFromBottomLeft.Y - this.TextAreaWithXYFromBottomLeft.Height;
                switch (GUILayout)
                {
                    case NarrativeGUILayoutStyle.Center:
                        // Center layout replaces X. For example, a screen 1920 wide and a box 800
                        // wide give x = 560.
                        x = (Game.Instance.ActualWidth - this.TextAreaWithXYFromBottomLeft.Width) / 2;
                        break;
                }
                if (definitionToUse != null)
                    R.Draw9PartSprite(definitionToUse, x, y,
                        this.TextAreaWithXYFromBottomLeft.Width, this.TextAreaWithXYFromBottomLeft.Height,
                        true, DrawIn.ScreenUnits, ColorMath.White,
                        DrawLayer.CutsceneGUIAndText);

                string str = toDraw;
                // The text wraps 20 units narrower than the box and is drawn 10 units in from its
                // top-left corner, leaving padding on both sides.
                R.MeasureAndWordWrapSpriteText(ref str, this.TextAreaWithXYFromBottomLeft.Width - 20,
                    TextFont, TextSize);
                R.DrawSpriteText(str, x + 10, y + 10,
                    this.TextAreaWithXYFromBottomLeft.Width, this.TextAreaWithXYFromBottomLeft.Height, TextSize, ColorMath.White,
                    TextFont, SpriteText.Alignment_Type.Left, DrawIn.ScreenUnits, DrawLayer.CutsceneGUIAndText);
            }
        }
        

        //images aren't quitting loading when you go back because they are full screen and thus always considered a sub-image of both fancy backdrops :(
        //Thus we need to unload it at the page level
        public void QueueUnloadImages()
        {
            // Each image that was loaded is added to NarrativeSceneHandler's unload list.
            if (this.BackgroundImage != null) NarrativeSceneHandler.ImagesToUnloadWhenNotInNarrativePlayback.Add(BackgroundImage);
            if (this.TopCenterImage != null) NarrativeSceneHandler.ImagesToUnloadWhenNotInNarrativePlayback.Add(TopCenterImage);
        }
        #endregion
    }
