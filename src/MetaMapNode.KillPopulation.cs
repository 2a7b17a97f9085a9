using System;

public partial class MetaMapNode
{
    #region Base Simulation Attributes
    /// <summary>
    /// Returns how many were killed, could be more or less than the count requested depending on various factors
    /// </summary>
    public int KillPopulation( ProfessionType ForceTargetType, int Count,
bool CanKillLastPopulation = false, bool CanReduceInfectedAndAFACounts = true,
bool CanKillMinorities = false, bool FromExternalSource = false )
    {
        int toReturn = 0;
        // Invincible settlements ignore outside attacks and report zero kills. Internal causes
        // still apply.
        if ( FromExternalSource && this.GetIsInvincible() )
            return toReturn;

        for ( int i = 0; i < Count; i++ )
        {
            // Totals are re-read on every pass, because each earlier kill changes them and so the
            // next pass's odds.
            int totalRegular = this.GetTotalPopulation( false );
            int totalMinorities = this.GetTotalMinorityPopulation();
            bool minorityTime;
            // A forced profession target only applies to regular population, so minorities are
            // never picked while one is set.
            if ( CanKillMinorities && ForceTargetType == ProfessionType.None )
            {
                // Minorities come first here so the last regular resident outlives them, whatever
                // CanKillLastPopulation says.
                if ( totalRegular <= 1 && totalMinorities > 0 ) //is there only one & at least one minority?
                {
                    //always take the minority if there's only 1 regular pop and we are killing the last person
                    minorityTime = true;
                }
                else
                {
                    // Weighted by headcount, so each person has an equal chance. For example, 8
                    // regular and 2 minority gives a roll of 0 to 9, and minority is chosen when
                    // it is 0 or 1, which is 20 percent.
                    minorityTime = Configuration.PermanentRandom.Next( 0, totalMinorities + totalRegular ) < totalMinorities; //random
                }
            }
            else
            {
                minorityTime = false;
            }
            if ( minorityTime )
            {
                //do we have a minority?
                tempStatic_eligibleMinorityTypes.Clear();
                tempStatic_eligibleRaces.Clear();
                // The race, and then the minority type within it, are each picked uniformly among
                // those with anyone left, not weighted by their size.
                for ( RaceType rt = RaceType.Acutian; rt < RaceType.Length; rt++ )
                {
                    if ( this.GetTotalMinorityPopulation( rt ) <= 0 )
                    {
                        continue;
                    }
                    tempStatic_eligibleRaces.Add( rt );
                }
                if ( tempStatic_eligibleRaces.Count > 0 )
                {
                    //do we have a race with a minority?
                    RaceType selectedRace = tempStatic_eligibleRaces[Configuration.PermanentRandom.Next( 0, tempStatic_eligibleRaces.Count )];
                    for ( MinorityPopulationType mp = MinorityPopulationType.Expatriate;
    mp < MinorityPopulationType.Length;
    mp++ )
                    {
                        if ( this.GetTotalMinorityPopulation( selectedRace, mp ) <= 0 )
                        {
                            continue;
                        }
                        tempStatic_eligibleMinorityTypes.Add( mp );
                    }
                    if ( tempStatic_eligibleMinorityTypes.Count > 0 )
                    {
                        //do we have a minority type with at least 1 pop?
                        MinorityPopulationType selectedMinorityType = tempStatic_eligibleMinorityTypes[Configuration.PermanentRandom.Next( 0,
    tempStatic_eligibleMinorityTypes.Count )];
                        // Only minority deaths skip the last-resident guard and the rebel and
                        // infected reductions below.
                        this.MinorityPopulation[selectedRace][selectedMinorityType]--;
                        toReturn++;
                    }
                    else
                    {
                        //we don't have an eligible minority!
                        //too bad, nothing happens.
                    }
                }
                else
                {
                    //we don't have an eligible race!
                    //too bad, nothing happens.
                }
            }
            else
            {
                //regular population then
                int totalPopulation = totalRegular;
                if ( totalPopulation <= 0 )
                {
                    //too bad, nothing happens.
                    break;
                }
                // This is a break rather than a continue, since once the last regular resident is
                // protected no later pass could kill anyone.
                if ( ( !CanKillLastPopulation ) && totalPopulation <= 1 )
                {
                    //too bad, nothing happens.
                    break;
                }
                tempStatic_eligibleProfessions.Clear();
                for ( ProfessionType pt = ProfessionType.Children1; pt < ProfessionType.Length; pt++ )
                {
                    if ( this.Population[pt] <= 0 )
                    {
                        //no valid ones around
                        continue;
                    }
                    if ( ForceTargetType != ProfessionType.None && ForceTargetType != pt )
                    {
                        continue;
                    }
                    tempStatic_eligibleProfessions.Add( pt );
                }
                if ( tempStatic_eligibleProfessions.Count <= 0 )
                {
                    //none to feed upon, no monster was to be born!
                    break;
                }

                // The rebel and infected counts are drawn from the same regular population, so a
                // death may also lower one of them. It still counts as a single kill in the
                // returned total.
                if ( CanReduceInfectedAndAFACounts )
                {
                    //first, kill AFAs
                    if ( this.Stockpile[StockpileItemType.AntiFederationInsurgents] >= 1 || this.Stockpile[StockpileItemType.AntiFederationDemonstrators] >= 1 )
                    {
                        float AFAPercentOfWhole = ( this.Stockpile[StockpileItemType.AntiFederationDemonstrators] + this.Stockpile[StockpileItemType.AntiFederationInsurgents] ) / ( totalPopulation );
                        // The chance of the dead person being a rebel grows with the rebels' share
                        // of the regular population.
                        if ( Configuration.PermanentRandom.NextFloat( 0, 1 ) < AFAPercentOfWhole )
                        {
                            //afa kill time!
                            if ( this.Stockpile[StockpileItemType.AntiFederationDemonstrators] >= 1 &&
                                ( this.Stockpile[StockpileItemType.AntiFederationInsurgents] < 1 || !Configuration.PermanentRandom.NextBool() ) )
                            {
                                //arbitrarily, kill the regular demonstrators if there are any, or chosen at random if both are non-zero
                                this.Stockpile[StockpileItemType.AntiFederationDemonstrators]--;
                            }
                            else
                            {
                                this.Stockpile[StockpileItemType.AntiFederationInsurgents]--;
                            }
                        }
                    }

                    //next, kill infected
                    if ( this.Stockpile[StockpileItemType.InfectedPopulation] >= 1 )
                    {
                        float infectedPercentOfWhole = this.Stockpile[StockpileItemType.InfectedPopulation] / ( totalPopulation );
                        // A quarantine raises the chance that the dead person was infected to at
                        // least one half.
                        if ( this.GetHasQuarantineInEffect() && infectedPercentOfWhole < 0.5f )
                            infectedPercentOfWhole = 0.5f;
                        if ( Configuration.PermanentRandom.NextFloat( 0, 1 ) < infectedPercentOfWhole )
                        {
                            //infected kill time!
                            this.Stockpile[StockpileItemType.InfectedPopulation]--;
                        }
                    }
                }


                // Professions are picked uniformly among non-empty ones, so a small profession
                // loses people as fast as a large one.
                ProfessionType selectedNonMinorityProfession = tempStatic_eligibleProfessions[Configuration.PermanentRandom.Next( 0,
tempStatic_eligibleProfessions.Count )];
                this.Population[selectedNonMinorityProfession]--;
                toReturn++;
            }
        }
        // The result can be below Count when pools run dry or the last resident is spared, and it
        // never exceeds Count.
        return toReturn;
    }
    #endregion
}
