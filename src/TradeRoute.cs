/*
 * Describes a two-way exchange in which an origin planet ships one raw resource to a destination
 * planet and receives another back, run once per month. DoTradeRouteMonthLogic spawns a trade
 * fleet in each direction, moves stock between the two planets, nudges economy or attitude, and
 * returns true when the route is no longer valid and should be dropped. Because the constructor is
 * private, routes come only from Create or DeserializeFrom. They are written to a buffer as planet
 * IDs plus resource values.
 */
using System;

public class TradeRoute {
    public MetaMapNode OriginPlanet;
    public PlanetRawResourceType OriginResource;

    public MetaMapNode DestinationPlanet;
    public PlanetRawResourceType DestinationResource;

    public int RateTripledForXMonths;

    /// <summary>
    /// RateTripledForXMonths is not set here, so a new route starts at 0.
    /// </summary>
    public static TradeRoute Create( MetaMapNode Origin, PlanetRawResourceType Outgoing,
                                        MetaMapNode Destination, PlanetRawResourceType Incoming ) {
        return new TradeRoute() {
            OriginPlanet = Origin,
            OriginResource = Outgoing,

            DestinationPlanet = Destination,
            DestinationResource = Incoming,
        };
    }

    private TradeRoute() {

    }//ctor


    /// <summary>
    /// Writes five ints in a fixed order; DeserializeFrom must read them back in the same order.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
        Buffer.AddItem( OriginPlanet.PrimaryKeyID );
        Buffer.AddItem( (int)OriginResource );

        Buffer.AddItem( DestinationPlanet.PrimaryKeyID );
        Buffer.AddItem( (int)DestinationResource );

        Buffer.AddItem( this.RateTripledForXMonths );
    }//SerializeTo


    public static TradeRoute DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork,
                                                          WorldSerializationVersion DeserializingWorldVersion ) {

        TradeRoute tradeRoute = new TradeRoute();

        // Planets are stored as IDs and resolved through the world on read.
        tradeRoute.OriginPlanet = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() );
        tradeRoute.OriginResource = (PlanetRawResourceType)InputBuffer.ReadInt32();

        tradeRoute.DestinationPlanet = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() );
        tradeRoute.DestinationResource = (PlanetRawResourceType)InputBuffer.ReadInt32();

        tradeRoute.RateTripledForXMonths = InputBuffer.ReadInt32();

        return tradeRoute;
    }//DeserializeFrom
    public bool DoTradeRouteMonthLogic( int Month ) {
        if ( !World.Instance.GetIsTradeRouteValid( this.OriginPlanet, this.DestinationPlanet, this.OriginResource, this.DestinationResource, false ) )
            return true;//at least need to kill this trade route right now

        // Each side pays 200 of its own resource. The payment is taken before the tripling below,
        // so it stays 200 while the delivery becomes 600.
        int howMuchToSendDown = 200;
        int howMuchToSendUp = 200;

        MetaMapNode goingDown = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.TradeFleet, this.OriginPlanet.Location, this.OriginPlanet.Owner );
        goingDown.SetDestination( this.DestinationPlanet );
        goingDown.AddDefenseArmada( this.OriginPlanet.Owner.State.CreateNewRaceArmada() );

        MetaMapNode goingUp = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.TradeFleet, this.DestinationPlanet.Location, this.DestinationPlanet.Owner );
        goingUp.SetDestination( this.OriginPlanet );
        goingUp.AddDefenseArmada( this.DestinationPlanet.Owner.State.CreateNewRaceArmada() );

        this.DestinationPlanet.AddToStoredResourceAmount( this.DestinationResource, -howMuchToSendUp );
        this.OriginPlanet.AddToStoredResourceAmount( this.OriginResource, -howMuchToSendDown );

        float amountToPhaseUp = 0.05f;
        float amountToPhaseOut = 0.10f;
        // For example, with 2 months left the deliveries are 600 each way, the shifts become 0.15
        // and 0.30, and the counter drops to 1.
        if ( this.RateTripledForXMonths > 0 ) {
            amountToPhaseUp *= 3.0f;
            amountToPhaseOut *= 3.0f;
            this.RateTripledForXMonths--;
            howMuchToSendDown *= 3;
            howMuchToSendUp *= 3;
        }
        this.DestinationPlanet.AddToStoredResourceAmount( this.OriginResource, howMuchToSendDown );
        this.OriginPlanet.AddToStoredResourceAmount( this.DestinationResource, howMuchToSendUp );

        // If the destination tariffs the origin, the destination's economic bar rises; otherwise
        // the origin's owner shifts attitude toward the destination owner's race as a commerce
        // partner. The next block does the same with the roles swapped.
        if ( this.DestinationPlanet.TariffedPlanetIDs.Contains( this.OriginPlanet.PrimaryKeyID ) ) {
            this.DestinationPlanet.ShiftRCIValue( RCIBarType.Economic, amountToPhaseUp, false );
        } else {
            this.OriginPlanet.Owner.State.ShiftAttitude( this.DestinationPlanet.Owner.Type, AttitudeFactorType.CommercePartner, amountToPhaseOut, false );
        }
        if ( this.OriginPlanet.TariffedPlanetIDs.Contains( this.DestinationPlanet.PrimaryKeyID ) ) {
            this.OriginPlanet.ShiftRCIValue( RCIBarType.Economic, amountToPhaseUp, false );
        } else {
            this.DestinationPlanet.Owner.State.ShiftAttitude( this.OriginPlanet.Owner.Type, AttitudeFactorType.CommercePartner, amountToPhaseOut, false );
        }

        return false;//alright it was fine, keep going
    }//DoTradeRouteMonthLogic
}
