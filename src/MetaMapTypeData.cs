/*
 * Builds the per-map-type data table and generates the meta map for a type. Generation reads the
 * type's XML file into nodes, pirate spawn points and planet images, then picks up to eight
 * homeworlds among the named nodes, converts one leftover ordinal-2 node, and assigns races and
 * the player's home fleet. Initialize must run before GetData or Lookup are used, since the table
 * is filled only there. GenerateMap calls LoadXml, which calls ProcessLoadedXml and ProcessNode,
 * and nodes are made through PlaceNode; the pruning helpers remove whatever falls inside a
 * rectangle placed at each new homeworld. Most random picks use Configuration.PermanentRandom,
 * while the MersenneTwister passed in goes to Randomize and SeedBlackMarket.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class MetaMapTypeExtensionMethods
{
    /// <summary>
    /// Indexes Lookup by the enum's int value; gives null for entries Initialize has not built and
    /// throws for values at or past Length.
    /// </summary>
    public static MetaMapTypeData GetData(this MetaMapType Type)
    {
        return MetaMapTypeData.Lookup[(int)Type];
    }
}
//For better Inspector Visibility
public class ZenmevelEnumIndexedArray_MetaMapType<T>
{
    private readonly T[] internalArray = null;
    /// <summary>
    /// Sized by the value passed, normally Length, so keys from 0 up to, not including, it are
    /// valid.
    /// </summary>
    public ZenmevelEnumIndexedArray_MetaMapType(MetaMapType Length) { internalArray = new T[(int)Length]; }
    public T this[MetaMapType key] { get { return internalArray[(int)key]; } set { internalArray[(int)key] = value; } }
}
public class MetaMapTypeData
{
    public MetaMapType MapType;
    public static MetaMapTypeData[] Lookup = new MetaMapTypeData[(int)MetaMapType.Length];
    /// <summary>
    /// Every constructed MetaMapTypeData appends its type here, in construction order.
    /// </summary>
    public static List<MetaMapType> MapTypeList = new List<MetaMapType>();
    private static bool HasInitialized = false;
    public string Name;
    public string Description;
    public string XmlFilename;
    /// <summary>
    /// Each MetaMapType needs a case in this switch; an unlisted value throws, which stops
    /// Initialize.
    /// </summary>
    public MetaMapTypeData(MetaMapType TileType)
    {
        MapType = TileType;
        switch (MapType)
        {
            case MetaMapType.None: break;
            case MetaMapType.Length: break;//do not want to include Length in these switches!!!!
            case MetaMapType.Default:
                break;
            default:
                throw new Exception("MetaMapTypeData.ctor: no switch case defined for '" + MapType.ToString() + "'!");
        }
        MapTypeList.Add(MapType);
        Name = Language.Current.GetValue("MetaMapType_Name_" + MapType); ;
        Description = Language.Current.GetValue("MetaMapType_Desc_" + MapType);
        // Built from the type name, e.g. Default gives CurrentDirectory +
        // "Images/MetaMap/Default.xml".
        XmlFilename = Configuration.CurrentDirectory + "Images/MetaMap/" + MapType + ".xml";
    }
    public static void Initialize()
    {
        // The guard makes repeated calls do nothing, so Lookup and MapTypeList are built once.
        if (HasInitialized) return;
        HasInitialized = true;
        // Starts at Default, so only types from Default up to, not including, Length get an entry.
        for (MetaMapType Type = MetaMapType.Default; Type < MetaMapType.Length; Type++)
        {
            Lookup[(int)Type] = new MetaMapTypeData(Type);
        }
    }
    public void PreloadAllImages()
    {
    }
    public void GenerateMap(MersenneTwister Random)
    {
        // The file's nodes are read before the world's node list is scanned below.
        LoadXml();

        List<MetaMapNode> homeworlds = new List<MetaMapNode>();

        List<MetaMapNode> potentialNodes = new List<MetaMapNode>();
        int ord = 0;
        while (ord < World.Instance.AllMetaMapNodes.Count)
        {
            MetaMapNode checkNode = World.Instance.AllMetaMapNodes[ord];
            // Named nodes leave the world and become homeworld candidates; unnamed ones stay. The
            // ord-- after RemoveNode keeps the index on the element that slid into the removed
            // slot.
            if (checkNode.Name == "")
            {
            }
            else
            {
                potentialNodes.Add(checkNode);
                World.Instance.RemoveNode(ord--);
            }
            ord++;
        }
        
        // Minimum spacing between homeworlds; it shrinks by 50 each round in which no candidate
        // passes.
        int distanceToSpace = 700;
        // Stops at 8 homeworlds or when candidates run out.
        while (homeworlds.Count < 8
            && potentialNodes.Count > 0)
        {
            //let's narrow it down by rules
            List<MetaMapNode> goodNodes = new List<MetaMapNode>();
            for (int pos = 0; pos < potentialNodes.Count; pos++)
            {
                MetaMapNode checkNode = potentialNodes[pos];
                bool failing = false;
                // Each candidate is checked against every chosen homeworld; any failed rule drops
                // it for this round.
                int barren = 0, gaseous = 0, desolate =0;
                for (int homePos = 0; homePos < homeworlds.Count; homePos++)
                {
                    MetaMapNode homeworld = homeworlds[homePos];
                    if (homeworld.PlanetTypeData.AppliesToXMLOrdinal == checkNode.PlanetTypeData.AppliesToXMLOrdinal)
                        barren++;
                    // Counts chosen homeworlds with the same AppliesToXMLOrdinal: with under 4
                    // chosen, one match fails the candidate; from 4 on, a third match does.
                    if (barren > ( homeworlds.Count < 4 ? 0 : 2 ) )
                    {
                        failing = true;
                        break;
                    }
                    if (homeworld.PlanetTypeData.Type == checkNode.PlanetTypeData.Type)
                        desolate++;
                    // A second chosen homeworld with the same PlanetTypeData.Type fails the
                    // candidate, so each Type appears at most twice.
                    if (desolate > 1)
                    {//can't have more than one of each type of desolate world
                        failing = true;
                        break;
                    }
                    if (Mat.ApproxDistanceBetweenPointsFast(checkNode.Location, homeworld.Location, -1) < distanceToSpace)
                    {
                        failing = true;
                        break;
                    }
                }
                if (failing)
                    continue;//skip this node, it's bad
                int repeats;
                // Passing nodes are entered 2 or 3 times as weights: with one ordinal-5 node and
                // one other, the draw below picks them 2/5 and 3/5 of the time.
                if (checkNode.PlanetTypeData.AppliesToXMLOrdinal == 5)
                    repeats = 2;
                else
                    repeats = 3;
                for (int repeat = 0; repeat < repeats; repeat++)
                    goodNodes.Add(checkNode);
            }

            if (goodNodes.Count > 0)
            {
                MetaMapNode newHomeworld = goodNodes[Configuration.PermanentRandom.Next(0, goodNodes.Count)];
                // This TypeData is replaced with RacialHomeworld for every homeworld in the final
                // loop.
                newHomeworld.TypeData = MetaMapNodeTypeData.Lookup[2];
                homeworlds.Add(newHomeworld);
                // Rejoins the world, having been removed in the first scan.
                World.Instance.AddNode(newHomeworld);
                potentialNodes.Remove(newHomeworld);

                // The rectangle runs from 155 left of the homeworld to 135 right of it, 290 wide
                // and 100 tall, starting at Location.y plus the effective radius; world nodes,
                // candidates and pirate spawn points inside it are removed.
                ZenmevelRectangle Rectangle = new ZenmevelRectangle();
                Rectangle.Y = Mathf.RoundToInt(newHomeworld.Location.y + newHomeworld.GetEffectiveRadius());
                Rectangle.X = Mathf.RoundToInt(newHomeworld.Location.x - 155);
                Rectangle.Width = 290;
                Rectangle.Height = 100;
                // Homeworlds are exempt, so a nearby homeworld survives the pruning.
                Helper_PruneNodesWithin(World.Instance.AllMetaMapNodes, Rectangle, homeworlds);

                // No exemption is needed here since the new homeworld has already left this list.
                Helper_PruneNodesWithin(potentialNodes, Rectangle, null);

                Helper_PruneNodesWithin(World.Instance.PotentialPirateSpawnPoints, Rectangle);
            }
            else
            {
                //no good nodes?  decrease the distance.  try again.
                if (distanceToSpace <= 0)
                    break;
                distanceToSpace -= 50;
            }
        }

        // Of the candidates left over, one with AppliesToXMLOrdinal 2 becomes
        // DestroyedHydralPlanet and rejoins the world.
        List<MetaMapNode> hydralList = new List<MetaMapNode>();
        for (int iLoop = 0; iLoop < potentialNodes.Count; iLoop++)
        {
            MetaMapNode checkNode = potentialNodes[iLoop];
            if (checkNode.PlanetTypeData.AppliesToXMLOrdinal == 2)
            {
                hydralList.Add(checkNode);
            }
        }
        if (hydralList.Count > 0)
        {
            MetaMapNode chosenHydral = hydralList[Configuration.PermanentRandom.Next(0, hydralList.Count)];
            chosenHydral.DoPreTypeSwitchStateClear();
            chosenHydral.TypeData = MetaMapNodeType.DestroyedHydralPlanet.GetData();
            potentialNodes.Remove(chosenHydral);
            World.Instance.AddNode(chosenHydral);
        }

        // With developer mode and debug output on, leftover candidates are added to the world so
        // they show; otherwise they stay out.
        if (Game.Instance.IsDeveloperMode && Game.Instance.DebugOutputOn)
        {
            for (int iLoop = 0; iLoop < potentialNodes.Count; iLoop++)
            {//show the starting nodes for testing
                World.Instance.AddNode(potentialNodes[iLoop]);
            }
        }
        
        // Owners follow pick order: the first homeworld gets RaceTypeData.Lookup[1], the second
        // Lookup[2], and so on, with OriginalOwner recording the same type.
        for (int iLoop = 0; iLoop < homeworlds.Count; iLoop++)
        {
            homeworlds[iLoop].Owner = RaceTypeData.Lookup[iLoop + 1];
            homeworlds[iLoop].OriginalOwner = homeworlds[iLoop].Owner.Type;
        }

        // Runs after owners are set, so each owner stays with its node whatever order this leaves.
        Configuration.Randomize(homeworlds, Random);

        // Orders homeworlds by GetDistanceTo from the one at index 0, nearest first.
        homeworlds.Sort((MetaMapNode Left, MetaMapNode Right) =>
        {
            int leftDistance = Left.GetDistanceTo(homeworlds[0], true);
            int rightDistance = Right.GetDistanceTo(homeworlds[0], true);
            return leftDistance.CompareTo(rightDistance);
        });

        int homeworldCount = homeworlds.Count;
        for (int iLoop = 0; iLoop < homeworldCount; iLoop++)
        {
            MetaMapNode homeworld = homeworlds[iLoop];
            homeworld.TypeData = MetaMapNodeType.RacialHomeworld.GetData();
            // Only the homeworld owned by PlayerRace gets a HomeFleet node, at its location and
            // owned by RaceType.None.
            if (homeworld.Owner.Type == World.Instance.PlayerRace)
                PlaceNode(homeworld.Location, MetaMapNodeType.HomeFleet, RaceType.None.GetData());//for a normal race, you have a starting fleet
        }

        World.Instance.SeedBlackMarket(Random, true);
    }
    /// <summary>
    /// Removes in place; loop-- after RemoveAt keeps the index on the next element. Nodes in
    /// NodesToNotRemove are kept, and null exempts none.
    /// </summary>
    private void Helper_PruneNodesWithin(List<MetaMapNode> ListToPrune, ZenmevelRectangle RectangleToPruneWithin, List<MetaMapNode> NodesToNotRemove)
    {
        for (int loop = 0; loop < ListToPrune.Count; loop++)
        {
            MetaMapNode check = ListToPrune[loop];
            if (NodesToNotRemove != null && NodesToNotRemove.Contains(check))
            {
                continue;//this is in the exception list
            }
            if (RectangleToPruneWithin.ContainsPoint(check.Location))
                ListToPrune.RemoveAt(loop--);
        }
    }
    /// <summary>
    /// The same in-place pruning for plain points, with no exemptions.
    /// </summary>
    private void Helper_PruneNodesWithin(List<ZenmevelPoint> ListToPrune, ZenmevelRectangle RectangleToPruneWithin)
    {
        for (int loop = 0; loop < ListToPrune.Count; loop++)
        {
            ZenmevelPoint check = ListToPrune[loop];
            if (!RectangleToPruneWithin.ContainsPoint(check))
                continue;
            ListToPrune.RemoveAt(loop--);
        }
    }

    /// <summary>
    /// Fleet nodes go exactly on parentPoint; others take random points between 300 and 350 from it
    /// until no major dockable or destroyed planet node lies within 300 by GetDistanceTo's measure.
    /// </summary>
    public static void Helper_PlaceChildNode(MersenneTwister Random, MetaMapNodeType typeToPlace, UnityEngine.Vector2 parentPoint, RaceType Faction)
    {
        int distance = 350;
        int minDistance = 300;
        UnityEngine.Vector2 location = ZenmevelPoint.ZeroZeroPoint.ToVector2();

        MetaMapNodeTypeData placedDataType = typeToPlace.GetData();

        if (placedDataType.IsFleetNode)
        {
            location = parentPoint;
        }
        else
        {
            int findingLocationAttempts = 0;
            while (true)
            {
                location = Mat.GetRandomPointFromCircleCenter(Random, ZenmevelPoint.FromUnityVector2(parentPoint), minDistance, distance).ToVector2();

                bool isValid = true;
                int nearestDistance = -1;
                MetaMapNode nearestNode = null;

                for (int loop = 0; loop < World.Instance.AllMetaMapNodes.Count; loop++)
                {
                    MetaMapNode check = World.Instance.AllMetaMapNodes[loop];
                    if (!check.TypeData.IsMajorDockableNode
                        && !check.TypeData.IsDestroyedPlanet)
                        continue;

                    int sqrDistance = check.GetDistanceTo(ZenmevelPoint.FromUnityVector2(location), true);
                    if (nearestNode == null || nearestDistance > sqrDistance)
                    {
                        nearestNode = check;
                        nearestDistance = sqrDistance;
                    }

                    if (sqrDistance > minDistance) continue;
                    isValid = false;
                    break;
                }

                if (isValid) break;
                findingLocationAttempts++;
                // Every 100 failed tries widens the outer radius by 50; there is no attempt limit,
                // so the loop runs until a point passes.
                if (findingLocationAttempts >= 100)
                {
                    distance += 50;
                    findingLocationAttempts = 0;
                }
            }
        }
        MetaMapNode createdNode = PlaceNode(location, typeToPlace, Faction.GetData());
    }
    
    private void LoadXml()
    {
        // An absent file is not an error; generation goes on with the nodes already in the world.
        if (!System.IO.File.Exists(XmlFilename)) return;

        XmlDocument Document = null;
        XmlElement Root = null;
        try
        {
            Document = new XmlDocument();
            // With no resolver, Load does not fetch external resources such as DTDs named in the
            // file.
            Document.XmlResolver = null;
            Document.Load(XmlFilename);
            Root = Document.DocumentElement;
        }
        catch (Exception e)
        {
            // Open or parse errors are logged to MetaMapScriptErrors.txt with the file name, and
            // loading stops.
            Configuration.WriteToErrorFile("MetaMapScriptErrors.txt", "Error Opening file: " + e, XmlFilename);
            return;
        }

        if (Root == null)
        {
            Configuration.WriteToErrorFile("MetaMapScriptErrors.txt", "Missing root xml element in file", XmlFilename);
            return;
        }

        ProcessLoadedXml(Root);
    }
    /// <summary>
    /// Reads only the root's direct children: "node" entries become nodes, "con" entries and
    /// comments are skipped, and any other name throws.
    /// </summary>
    protected void ProcessLoadedXml(XmlElement Root)
    {
        // Keyed by node id; here it serves to catch repeated ids.
        Dictionary<string, MetaMapNode> dictNodes = new Dictionary<string, MetaMapNode>();

        //do the nodes first
        XmlNodeList Nodes = Root.ChildNodes;
        for (int i = 0; i < Nodes.Count; i++)
        {
            XmlNode Node = Nodes[i];
            switch (Node.Name)
            {
                case "node":
                    ProcessNode(dictNodes, Node);
                    break;
                case "con":
                    break;
                case "#comment":
                    break;
                default:
                    throw new Exception("Unknown xml node name '" + Node.Name + "'");
            }
        }
    }
    private void ProcessNode(Dictionary<string, MetaMapNode> dictNodes, XmlNode Node)
    {
        if (!(Node is XmlElement)) return;
        XmlElement Element = (XmlElement)Node;
        // loc must hold two comma-separated integers, e.g. "120,-40" gives (120, -40); a missing
        // attribute or a non-number throws.
        string[] locs = Node.Attributes["loc"].Value.Split(',');
        ZenmevelPoint loc = ZenmevelPoint.Create(Convert.ToInt32(locs[0]), Convert.ToInt32(locs[1]));
        // Type 3 adds a pirate spawn point and no node; 6 makes a PotentialOutpostLocation node;
        // any other value, including a missing one (-1), makes a node of type None.
        int type = Element.ZenmevelGetAttributeAsInt("type", -1);
        if (type == 3)
        {//Type 3, POI
            //POIs are pirate spawn points
            World.Instance.PotentialPirateSpawnPoints.Add(loc);
        }
        else
        {
            MetaMapNodeType nodeType = MetaMapNodeType.None;
            if (type == 6)
            {//Type 6, Outposts
                nodeType = MetaMapNodeType.PotentialOutpostLocation;
            }
            MetaMapNode mapNode = PlaceNode(loc.ToVector2(), nodeType, RaceType.None.GetData());

            mapNode.Name = Element.ZenmevelGetAttributeAsString("name", "");

            int ImageWidth = -1;
            // Types 1, 2, 4 and 5 get image widths 128, 146, 256 and 96; other types get no planet
            // type or image.
            switch (type)
            {
                case 1: ImageWidth = 128; break;
                case 2: ImageWidth = 146; break;
                case 3: break;
                case 4: ImageWidth = 256; break;
                case 5: ImageWidth = 96; break;
                case 6: break;
            }
            if (ImageWidth > 0)
            {
                List<PlanetTypeData> options = new List<PlanetTypeData>();
                // Candidate planet types are those whose AppliesToXMLOrdinal equals the XML type;
                // one is picked at random.
                for (PlanetType Loop = PlanetType.Terrestrial; Loop < PlanetType.Length; Loop++)
                {
                    PlanetTypeData data = Loop.GetData();
                    if (data.AppliesToXMLOrdinal != type)
                        continue;
                    options.Add(data);
                }
                if (options.Count > 0)
                {
                    PlanetTypeData choice = options[Configuration.PermanentRandom.Next(0, options.Count)];
                    mapNode.PlanetTypeData = choice;
                    mapNode.SetValuesFromPlanetType();

                    //make a list of valid image types out of choice that aren't already in use
                    List<NodeImageType> ValidChoices = new List<NodeImageType>();
                    // Prefers image types no other world node already uses as OverrideImageType;
                    // once all are taken, any of the type's images may repeat.
                    for (int loop1 = 0; loop1 < choice.ImageTypes.Count; loop1++)
                    {
                        NodeImageType check = choice.ImageTypes[loop1];
                        bool alreadyUsed = false;
                        for (int loop2 = 0; loop2 < World.Instance.AllMetaMapNodes.Count; loop2++)
                        {
                            MetaMapNode nodeCheck = World.Instance.AllMetaMapNodes[loop2];
                            if (nodeCheck == mapNode)
                                continue;//don't count the node itself!
                            if (nodeCheck.OverrideImageType != check)
                                continue;
                            alreadyUsed = true;
                            break;
                        }
                        if (alreadyUsed)
                            continue;
                            
                        ValidChoices.Add(check);
                    }
                    if (ValidChoices.Count <= 0)
                        ValidChoices.AddRange(choice.ImageTypes);//if we've used all of the images, just make one a dup

                    // Still empty only when the planet type lists no images, leaving the node
                    // without an override image.
                    if (ValidChoices.Count > 0)
                    {
                        mapNode.OverrideImageType = ValidChoices[Configuration.PermanentRandom.Next(0, ValidChoices.Count)];
                        mapNode.OverrideImageWidth = ImageWidth;
                        mapNode.OverrideImage = Game.Instance.LoadImage("Planets/" + mapNode.OverrideImageType.GetData().ImageName, mapNode.OverrideImageWidth, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
                    }
                }
            }

            // A repeated id makes Dictionary.Add throw, and the exception is rethrown naming the
            // id.
            try
            {
                mapNode.NodeID = Node.Attributes["id"].Value;
                dictNodes.Add(mapNode.NodeID, mapNode);
            }
            catch (Exception e)
            {
                throw new Exception("Node " + Node.Attributes["id"].Value + " already in list.  " + e);
            }
        }
    }

    /// <summary>
    /// Every node made in this class goes through this call to CreateNewOnServerOnly.
    /// </summary>
    public static MetaMapNode PlaceNode(Vector2 Location, MetaMapNodeType NodeType, RaceTypeData Owner)
    {
        MetaMapNode node = MetaMapNode.CreateNewOnServerOnly(NodeType, Location, Owner);
        return node;
    }
}
