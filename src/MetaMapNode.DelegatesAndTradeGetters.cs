/*
 * Declares the delegate types MetaMapNode uses to visit nodes and trade routes, plus private
 * getters that sum up this node's trade routes for one resource or one partner. Each getter passes
 * an anonymous method to DoForTradeRoutes, which receives the route, the partner node, and the
 * incoming and outgoing resources. The callback updates a captured local variable and returns
 * Continue to keep going or Break to stop early, and the getter returns that local afterwards.
 */
using System;
using System.Linq;
using UnityEngine;


public partial class MetaMapNode
{
    #region PathingAndSorting
    public delegate void ProcessorDelegate(MetaMapNode Item);
    public delegate bool EvaluatorDelegate(MetaMapNode Item);
    /// <summary>
    /// The ProcessorDelegateReturnType value returned by this delegate decides whether the route
    /// loop goes on (Continue) or stops (Break).
    /// </summary>
    public delegate ProcessorDelegateReturnType TradeRouteProcessorDelegate(TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResource, PlanetRawResourceType OutgoingResource);
    #endregion

    #region Loaded Single-Resource Getters

    /// <summary>
    /// Stops at the first route whose incoming resource matches, because only existence matters
    /// here. With no trade routes at all, it returns false.
    /// </summary>
    private bool GetHasTradeRouteForResource(PlanetRawResourceType Resource)
    {
        bool foundIt = false;
        DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
        {
            if (Incoming == Resource)
            {
                foundIt = true;
                return ProcessorDelegateReturnType.Break;
            }
            return ProcessorDelegateReturnType.Continue;
        }
        );
        return foundIt;
    }
    /// <summary>
    /// Adds one for each route that ships the resource out. Routes that only bring the resource in
    /// are not counted.
    /// </summary>
    private int GetShipsToSendTradeRouteForResource(PlanetRawResourceType Resource)
    {
        int result = 0;
        DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
        {
            if (Outgoing == Resource)
                result++;
            return ProcessorDelegateReturnType.Continue;
        }
        );
        return result;
    }
    private int GetShipsToReceiveTradeRouteForResource(PlanetRawResourceType Resource)
    {
        int result = 0;
        DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
        {
            if (Incoming == Resource)
                result++;
            return ProcessorDelegateReturnType.Continue;
        }
        );
        return result;
    }
    /// <summary>
    /// Each route that ships the resource out earns a flat 200 credits. For example, three such
    /// routes give 600.
    /// </summary>
    private int GetCreditsPerMonthForTradeRouteForResource(PlanetRawResourceType Resource)
    {
        int result = 0;
        DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
        {
            if (Outgoing == Resource) result += 200;
            return ProcessorDelegateReturnType.Continue;
        }
        );
        return result;
    }
    private int GetResourcesPerMonthForTradeRouteForResource(PlanetRawResourceType Resource)
    {
        int result = 0;
        DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Other, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
        {
            // Each incoming route for the resource adds 200, or 600 while RateTripledForXMonths is
            // above zero. For example, one normal route and one tripled route give 800.
            if (Incoming == Resource) result += Route.RateTripledForXMonths > 0 ? 600 : 200;
            return ProcessorDelegateReturnType.Continue;
        }
        );
        return result;
    }
    private bool GetIsTradeRouteTo(MetaMapNode Other)
    {
        bool foundIt = false;
        DoForTradeRoutes(delegate(TradeRoute Route, MetaMapNode Partner, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing)
        {
            if (Partner == Other)
            {
                foundIt = true;
                return ProcessorDelegateReturnType.Break; //the result bool will get returned from outside, because this will get us out of the foreach of TradeRouteProcessors's internals
            }
            return ProcessorDelegateReturnType.Continue;
        }
        );
        return foundIt;

    }

    #endregion
}
