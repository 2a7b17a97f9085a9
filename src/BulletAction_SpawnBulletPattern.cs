/*
 * Acts as a bullet action that spawns a nested bullet pattern at the shot's current position and
 * heading each time a shot steps through it. The pattern comes from the first child of the
 * action's XML element or from a serialization buffer. Mutable copies reuse the same
 * PatternToSpawn.
 */
using System.Xml;
using System.Collections.Generic;

public class BulletAction_SpawnBulletPattern : BulletAction
{
    public BulletPatternData PatternToSpawn;

    private BulletAction_SpawnBulletPattern()
        : base(BulletActionType.Spawn)
    {

    }

    public static BulletAction SubclassCreateFromXmlElement(XmlElement Element)
    {
        BulletAction_SpawnBulletPattern ToReturn = new BulletAction_SpawnBulletPattern();

        // Only the first child element is read; with no children, PatternToSpawn stays null.
        List<XmlElement> Children = ZenmevelXML.ZenmevelGetChildren(Element);
        if (Children.Count > 0)
            ToReturn.PatternToSpawn = BulletPatternData.CreateFromXmlElement(Children[0]);

        return ToReturn;
    }

    public override BulletAction GetMutableCopy(float AngleToShotTarget)
    {
        // The copy is flagged mutable and takes this instance's PatternToSpawn as is.
        return new BulletAction_SpawnBulletPattern()
        {
            IsMutable = true,
            PatternToSpawn = this.PatternToSpawn,
        };
    }

    public override void SublclassSerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        PatternToSpawn.SerializeTo(Buffer, IsForSendingOverNetwork);
    }

    public static BulletAction_SpawnBulletPattern SubclassDeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        return new BulletAction_SpawnBulletPattern()
        {
            PatternToSpawn = BulletPatternData.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion),
        };
    }

    public override bool DoShotStep(Shot Shot, ref float EffectiveDeltaTime, out bool ShotShouldBeRemoved)
    {
        // The shot angle is held in radians and converted to degrees for DoSpawn.
        PatternToSpawn.DoSpawn(Shot.Origin, Shot.WorldLocation, Mat.RadiansToDegrees((float)Shot.CurrentAngleRadians), false);
        
        // The shot is never removed by this action, and EffectiveDeltaTime is left unchanged.
        ShotShouldBeRemoved = false;
        return true;
    }

    /// <summary>
    /// Spawning keeps no per-iteration state, so there is nothing to reset between loop iterations.
    /// </summary>
    public override void ResetForNewLoopIteration()
    {
        
    }
}
