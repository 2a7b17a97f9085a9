/*
 * Builds sidebar notification records for race actions and node events, filling in text, icon
 * name, hue shift, solar month and the related race or node, and plays an interface sound while
 * doing so. SerializeTo writes seven fields in a fixed order that DeserializeFrom reads back, and
 * older world versions are read through a legacy layout whose extra fields are skipped. The icon
 * image and the description preview are worked out on first use and cached on the instance.
 */
using System;
using UnityEngine;

public class Notification
{
    /// <summary>
    /// Number of characters kept before GetDescriptionPreview cuts the text and adds an ellipsis.
    /// </summary>
    private const int PREVIEW_CHAR_LENGTH = 100;
    public float SolarMonth;
    public GameImage IconImage;
    public string Name = "";
    public string Description = "";
    public float HueShift = -1f;
    public string IconImageName = "";
    public RaceType RelatedRace = RaceType.None;
    public string RelatedNodeID = "";
    /// <summary>
    /// Cache for GetDescriptionPreview; an empty string means the preview has not been built yet.
    /// </summary>
    private string _workingDescriptionPreview = "";

    /// <summary>
    /// Private, so instances come only from the two factory methods or from DeserializeFrom.
    /// </summary>
    private Notification()
    {
    }


    public delegate void ProcessorDelegate(Notification Item);


    /// <summary>
    /// Returns null only for a finished or failed action logged at the end (IsLoggingOnStart false,
    /// DidComplete false) that constructs a node type, builds out of a moon, does a meta-map area
    /// effect, or is one of the three listed types; a start log always yields a notification.
    /// </summary>
    public static Notification CreateForRaceAction(RaceAction Action, RaceType ActingRace, bool IsLoggingOnStart)
    {
        if (!IsLoggingOnStart && Action.DidComplete == false)
        {
            if (Action.TypeData.ConstructsThisType != MetaMapNodeType.None) return null;
            if (Action.TypeData.ConstructsOutOfMoon != MetaMapNodeType.None) return null;
            if (Action.TypeData.DoesMetaMapAOEOnCompletion > 0) return null;

            switch (Action.TypeData.Type)
            {
                case RaceActionType.ResearchNewShipTechnology:
                case RaceActionType.EvuckInfectEnemyPlanet:
                case RaceActionType.EvuckTechnologySpyProbes:
                    return null;
            }
        }

        Notification result = new Notification();
        // Minor actions get a paler colour tag than major ones, and the race part carries the
        // race's own colour hex before its plural name.
        result.Name = (Action.TypeData.IsConsideredMinorAction ? "[#d2c59a]" : "[#ffcd21]") + Action.GetFormattedName() + " - " + ActingRace.GetData().ColorHex + ActingRace.GetData().NamePlural;
        if (IsLoggingOnStart)
        {
            result.Name = Language.Current.GetValue("ActionStart") + result.Name;
            result.Description = Action.GetFormattedDescriptionOnStart();
        }
        else
        {
            result.Name = Language.Current.GetValue("ActionEnd") + result.Name;
            result.Description = Action.GetFormattedDescription();
        }

        switch (Action.TypeData.Type)
        {
            case RaceActionType.TechnologyHasBeenResearched:
                // For a researched technology, the technology's own description is added on a new
                // line after the action text.
                result.Description = result.Description + "\n" + Action.RelatedTechType.GetData().Description;
                break;
        }

        result.SolarMonth = World.Instance.SolarMonths;
        result.HueShift = ActingRace.GetData().ShipHueShift;
        result.IconImageName = Action.TypeData.NotificationIcon.TextureLookupName;
        result.RelatedRace = ActingRace;


        // A race with no planets left gets the alternate sound when the action type asks for it.
        // Otherwise SoundsOnStart plays only if the sidebar is enabled and the action is either
        // not minor or minor notifications are not suppressed.
        if (Action.TypeData.PlayAlternateSoundsIfNoMorePlanetsLeft && !ActingRace.GetData().State.GetIsStillAlive(true))
            Game.Instance.PlayRandomSound(SoundType.Interface, Configuration.ActionTypeSounds_RaceLostLastPlanet);
        else
        {
            //We're going to play a sound.  Check for how we got to this point
            //That we're not to shut up the notifications
            if (!Action.TypeData.IsConsideredMinorAction || !Game.Instance.GameSettings.SuppressMinorNotificationsOnSidebar)
                //That the sidebar is enabled
                if (GameMechanicType.NotificationsSidebar.GetData().GetIsEnabled())
                    //Then play!
                    Game.Instance.PlayRandomSound(SoundType.Interface, Action.TypeData.SoundsOnStart);
        }        

        return result;
    }

    public static Notification CreateForNodeEventStart(NodeEvent Event, MetaMapNode EventLocation)
    {
        Notification result = new Notification();
        // The planet's own name is used when the node has a planet type other than None; otherwise
        // the node type's generic name is used.
        result.Name = Language.Current.GetValue("EventStart") + "[#21ff7a]" + Event.GetFormattedName() + "  -  " + ((EventLocation.PlanetTypeData != null && EventLocation.PlanetTypeData.Type != PlanetType.None) ? EventLocation.Name : EventLocation.TypeData.NonRaceSpecificName);
        result.Description = string.Format(Language.Current.GetValue("EventLocationOwner"), EventLocation.Owner.ColorHex + EventLocation.Owner.NamePlural) + "\n";
        result.Description += Event.GetFormattedDescription();

        result.SolarMonth = World.Instance.SolarMonths;
        result.HueShift = EventLocation.Owner.ShipHueShift;
        result.IconImageName = Event.Type.GetData().NotificationIcon.TextureLookupName;
        result.RelatedRace = EventLocation.Owner.Type;
        result.RelatedNodeID = EventLocation.NodeID;

        //We're going to play a sound.  Check for how we got to this point
        //That it's not a minor event, or that we're not to shut up the notifications
        if (!Event.Type.GetData().IsConsideredMinorEvent || !Game.Instance.GameSettings.SuppressMinorNotificationsOnSidebar)
            //That the sidebar is enabled
            if (GameMechanicType.NotificationsSidebar.GetData().GetIsEnabled())
                //Then play!
                Game.Instance.PlayRandomSound(SoundType.Interface, Event.Type.GetData().SoundsOnStart);

        return result;
    }

    /// <summary>
    /// Field order here must match the version 77 and later branch of DeserializeFrom exactly,
    /// because the buffer is read back by position.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer.AddItem(this.Name)
              .AddItem(this.Description)
              .AddItem(this.SolarMonth)
              .AddItem(this.HueShift)
              .AddItem(this.IconImageName)
              .AddItem((int)this.RelatedRace)
              .AddItem(this.RelatedNodeID);
    }

    public static Notification DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        // Saves before version 77 start with a version int that is read and discarded.
        if (DeserializingWorldVersion < WorldSerializationVersion._77_AllNotifications)
            InputBuffer.ReadInt32();//version
        
        Notification notification = new Notification();
        notification.Name = InputBuffer.ReadString();
        notification.Description = InputBuffer.ReadString();

        // In the legacy layout, SolarMonth, HueShift and IconImageName keep their defaults (0, -1
        // and ""), so GetIcon later returns null for these notifications.
        if (DeserializingWorldVersion < WorldSerializationVersion._77_AllNotifications)
        {
            //all these values are going to be irrelevant going forward
            InputBuffer.ReadInt32();//Icon scale
            InputBuffer.ReadInt32();//width
            InputBuffer.ReadInt32();//height
            InputBuffer.ReadInt32();//screen x
            InputBuffer.ReadInt32();//screen y
            InputBuffer.ReadInt32();//primary race
            InputBuffer.ReadInt32();//hue shift
            InputBuffer.ReadString();//icon image name
            InputBuffer.ReadString();//stuff for old planets
            InputBuffer.ReadString();//stuff for old planets
            InputBuffer.ReadString();//stuff for old planets
            InputBuffer.ReadString();//stuff for old planets

            //Discard whatever narrative pages may have been there.
            int narrativePageCount = InputBuffer.ReadInt32();
            for (int i = 0; i < narrativePageCount; i++)
                NarrativePage.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion);
        }
        else
        {
            notification.SolarMonth = InputBuffer.ReadFloat();
            notification.HueShift = InputBuffer.ReadFloat();
            notification.IconImageName = InputBuffer.ReadString();
            // Saves from version 77 up to, but not including, 78 have no relation fields, so
            // RelatedRace stays None and RelatedNodeID stays empty.
            if (DeserializingWorldVersion >= WorldSerializationVersion._78_NotificationRelations)
            {
                notification.RelatedRace = (RaceType)InputBuffer.ReadInt32();
                notification.RelatedNodeID = InputBuffer.ReadString();
            }
        }

        return notification;
    }

    public GameImage GetIcon()
    {
        // An empty icon name returns null without trying to load an image.
        if (IconImageName == "")
            return null;
        SetIconImage();

        return IconImage;
    }

    public float GetHueShift()
    {
        return HueShift;
    }

    public string GetDescriptionPreview()
    {
        // Once built, the preview always starts with the colour tag and so is never empty again;
        // later changes to Description are not picked up.
        if (_workingDescriptionPreview != "")
            return _workingDescriptionPreview;

        // Newlines become four spaces and carriage returns are dropped. A 150-character result
        // keeps its first 100 characters plus "...". One of exactly 100 characters is not under
        // the limit, so it also gets "..." and ends up 103 characters long.
        string result = Description.Replace("\n", "    ").Replace("\r", "");
        if (result.Length < PREVIEW_CHAR_LENGTH)
            _workingDescriptionPreview = result;
        else
            _workingDescriptionPreview = result.Substring(0, PREVIEW_CHAR_LENGTH) + "...";

        // The grey colour tag is added after cutting, so it does not count toward the 100
        // characters.
        _workingDescriptionPreview = "[#666666]" + _workingDescriptionPreview;

        return _workingDescriptionPreview;
    }    

    private void SetIconImage()
    {
        // The image is loaded only on the first call and reused after that; because the prefix is
        // empty, IconImageName is passed to LoadImage unchanged.
        if (IconImage == null)
        {
            string path = "";
            IconImage = Game.Instance.LoadImage(path + IconImageName, 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
        }
    }
}
