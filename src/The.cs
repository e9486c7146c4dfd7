/*
 * Game-wide configuration tables and a static access point to shared services. CampaignSetup
 * chains the campaigns First, Second, Third, Fourth, Update, each requiring the one before. It
 * gives per-campaign difficulty values and level requirements by evaluating qfloat curves at a
 * level index. Several of its answers depend on The.config.skin, which is read on every call, so
 * one skin sees a one-campaign dictionary and different curves. GoldSetup builds per-campaign ruby
 * rewards in a static constructor, and SpellSetup sets per-campaign spell counts. The holds
 * service references assigned elsewhere, and its config forwards to GlobalSetup.projectConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Campaign order and gating: the dictionaries, GetPrevCampaign and GetNextCampaign must describe
/// the same chain, or the unlock and navigation logic that reads them would disagree.
/// </summary>
public class CampaignSetup : CampaignSetupAbstract
{
    public CampaignSetup()
    {
        // Each campaign's Requirements list holds exactly its predecessor, matching
        // GetPrevCampaign. FirstCampaign's list is empty and it is unlocked through
        // IsUnlockedByDefault instead.
        campaigns = new DictionaryFixed<Campaign, CampaignConfig>
                        {
                            {
                                Campaign.FirstCampaign, new CampaignConfig
                                                            {
                                                                Campaign = Campaign.FirstCampaign,
                                                                Requirements = new List<Campaign>()
                                                            }
                            },
                            {
                                Campaign.SecondCampaign, new CampaignConfig
                                                             {
                                                                 Campaign = Campaign.SecondCampaign,
                                                                 Requirements = new List<Campaign> { Campaign.FirstCampaign }
                                                             }
                            },
                            {
                                Campaign.ThirdCampaign, new CampaignConfig
                                                            {
                                                                Campaign = Campaign.ThirdCampaign,
                                                                Requirements = new List<Campaign> { Campaign.SecondCampaign }
                                                            }
                            },
                            {
                                Campaign.FourthCampaign, new CampaignConfig
                                                             {
                                                                 Campaign = Campaign.FourthCampaign,
                                                                 Requirements = new List<Campaign> { Campaign.ThirdCampaign }
                                                             }
                            },
                            {
                                Campaign.Update, new CampaignConfig
                                                     {
                                                         Campaign = Campaign.Update,
                                                         Requirements = new List<Campaign> { Campaign.FourthCampaign }
                                                     }
                            }
                        };
        // Contains FirstCampaign only. The Campaigns property returns it for one skin value, so
        // under that skin no later campaign is listed.
        campaignsKakao = new DictionaryFixed<Campaign, CampaignConfig>
                             {
                                 {
                                     Campaign.FirstCampaign, new CampaignConfig
                                                                 {
                                                                     Campaign = Campaign.FirstCampaign,
                                                                     Requirements = new List<Campaign>()
                                                                 }
                                 }
                             };
    }

    /// <summary>
    /// Campaign.None yields 0. Each other campaign builds a fresh one-segment qfloat per call and
    /// evaluates it at the level index. FirstCampaign and Update share the parameters (0, 400,
    /// 0.1f); Second to Fourth share (0, 25, 0.1f). Any value not listed throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public override float GetDynamicDifficultyBonus(Campaign campaign, int index)
    {
        switch(campaign)
        {
            case Campaign.None:
                return 0f;
            case Campaign.FirstCampaign:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 400, 0.1f)
                        }).GetValue(index);
            }
            case Campaign.SecondCampaign:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 0.1f)
                        }).GetValue(index);
            }
            case Campaign.ThirdCampaign:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 0.1f)
                        }).GetValue(index);
            }
            case Campaign.FourthCampaign:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 0.1f)
                        }).GetValue(index);
            }
            case Campaign.Update:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 400, 0.1f)
                        }).GetValue(index);
            }
            default:
                throw new ArgumentOutOfRangeException("campaign");
        }
    }

    /// <summary>
    /// Same structure as GetDynamicDifficultyBonus. The last Curve argument rises by campaign: 2,
    /// 3, 4 and 5 for First to Fourth, with Update split into 8, 10 and 15 over the index ranges
    /// 0..25, 26..50 and 51..400. Unlisted values throw.
    /// </summary>
    public override float GetDynamicDifficultyFailInterval(Campaign campaign, int index)
    {
        switch(campaign)
        {
            case Campaign.None:
                return 0f;
            case Campaign.FirstCampaign:
            {
                // For this skin, FirstCampaign gets seven segments covering 0..200 whose last
                // argument rises from 2 to 15. Every other skin takes the single segment below.
                if (The.config.skin == "JuiceFuitPopKorean")
                {
                    return new qfloat(0, 0,
                        new List<Curve>
                            {
                                new Curve(0, 25, 2f),
                                new Curve(26, 50, 3f),
                                new Curve(51, 75, 4f),
                                new Curve(76, 100, 5f),
                                new Curve(101, 125, 8f),
                                new Curve(126, 150, 10f),
                                new Curve(151, 200, 15f)
                            }).GetValue(index);
                }

                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 2f)
                        }).GetValue(index);
            }
            case Campaign.SecondCampaign:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 3f)
                        }).GetValue(index);
            }
            case Campaign.ThirdCampaign:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 4f)
                        }).GetValue(index);
            }
            case Campaign.FourthCampaign:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 5f)
                        }).GetValue(index);
            }
            case Campaign.Update:
            {
                return new qfloat(0, 0,
                    new List<Curve>
                        {
                            new Curve(0, 25, 8f),
                            new Curve(26, 50, 10f),
                            new Curve(51, 400, 15f)
                        }).GetValue(index);
            }
            default:
                throw new ArgumentOutOfRangeException("campaign");
        }
    }

    /// <summary>
    /// Inverse of GetNextCampaign. FirstCampaign, None and any other value return None, which ends
    /// a backward walk.
    /// </summary>
    public override Campaign GetPrevCampaign(Campaign campaign)
    {
        switch(campaign)
        {
            case Campaign.SecondCampaign:
                return Campaign.FirstCampaign;
            case Campaign.ThirdCampaign:
                return Campaign.SecondCampaign;
            case Campaign.FourthCampaign:
                return Campaign.ThirdCampaign;
            case Campaign.Update:
                return Campaign.FourthCampaign;
            default:
                return Campaign.None;
        }
    }

    /// <summary>
    /// Update is last in the chain and maps to None, as does any value not listed.
    /// </summary>
    public override Campaign GetNextCampaign(Campaign campaign)
    {
        switch(campaign)
        {
            case Campaign.FirstCampaign:
                return Campaign.SecondCampaign;
            case Campaign.SecondCampaign:
                return Campaign.ThirdCampaign;
            case Campaign.ThirdCampaign:
                return Campaign.FourthCampaign;
            case Campaign.FourthCampaign:
                return Campaign.Update;
            default:
                return Campaign.None;
        }
    }

    /// <summary>
    /// Both dictionaries are filled in the constructor; neither is read by name outside Campaigns
    /// here.
    /// </summary>
    public DictionaryFixed<Campaign, CampaignConfig> campaigns;
    public DictionaryFixed<Campaign, CampaignConfig> campaignsKakao;

    /// <summary>
    /// Chooses on every access, so a change of The.config.skin takes effect without rebuilding this
    /// object.
    /// </summary>
    public override DictionaryFixed<Campaign, CampaignConfig> Campaigns
    {
        get
        {
            return The.config.skin == "JuiceFuitPopKorean" ? campaignsKakao : campaigns;
        }
    }

    /// <summary>
    /// Only FirstCampaign is open from the start; the others depend on their Requirements entries.
    /// </summary>
    public override bool IsUnlockedByDefault(CampaignConfig campaignConfig)
    {
        return campaignConfig.Campaign == Campaign.FirstCampaign;
    }

    /// <summary>
    /// Only the two listed skins get any requirement; every other skin, and every campaign but
    /// FirstCampaign, gets an empty LevelRequirements. Under those skins, FirstCampaign levels
    /// whose index is a multiple of 25 (0, 25, 50 and so on) get hours 24, keys 3 and a star count
    /// from starCurve at that index. Other indices get the empty requirement.
    /// </summary>
    public override LevelRequirements GetRequirement(Campaign campaign, int index)
    {
        if (The.config.skin == "JuiceFuitPopKorean" || The.config.skin == "JuiceFuitPop2")
        {
            var starCurve = new qfloat(0, 0, new List<Curve> { new Curve(1, 400, 0, 2.6f), new Curve(101, 400, 0, 0.2f) });
            switch(campaign)
            {
                case Campaign.FirstCampaign:
                    return index % 25 == 0
                               ? new LevelRequirements
                                     {
                                         hours = 24,
                                         keys = 3,
                                         stars = starCurve.GetIntValue(index),
                                     }
                               : new LevelRequirements();
                case Campaign.None:
                {
                    return new LevelRequirements();
                }
                default:
                    // Campaigns other than FirstCampaign and None are logged and get no
                    // requirement.
                    Debug.Log("campaign " + campaign);
                    return new LevelRequirements();
            }
        }
        return new LevelRequirements();
    }
}

/// <summary>
/// Static ruby reward tables per campaign. Every campaign gets the same values: qfloat(1, 2, 0) for
/// the one-time reward and qfloat(1, 1, 0) for each win. Campaign.None has no entry, so indexing
/// either dictionary with it throws KeyNotFoundException.
/// </summary>
public static class GoldSetup
{
    /// <summary>
    /// The runtime runs this static constructor before the first access to either field, so both
    /// are always filled when read.
    /// </summary>
    static GoldSetup()
    {
        RubyRewardForMissionOnce = new Dictionary<Campaign, lfloat>
                                       {
                                           { Campaign.FirstCampaign, new qfloat(1, 2, 0) },
                                           { Campaign.SecondCampaign, new qfloat(1, 2, 0) },
                                           { Campaign.ThirdCampaign, new qfloat(1, 2, 0) },
                                           { Campaign.FourthCampaign, new qfloat(1, 2, 0) },
                                           { Campaign.Update, new qfloat(1, 2, 0) }
                                       };
        RubyRewardForMissionEveryWin = new Dictionary<Campaign, lfloat>
                                           {
                                               { Campaign.FirstCampaign, new qfloat(1, 1, 0) },
                                               { Campaign.SecondCampaign, new qfloat(1, 1, 0) },
                                               { Campaign.ThirdCampaign, new qfloat(1, 1, 0) },
                                               { Campaign.FourthCampaign, new qfloat(1, 1, 0) },
                                               { Campaign.Update, new qfloat(1, 1, 0) }
                                           };
    }

    public static Dictionary<Campaign, lfloat> RubyRewardForMissionOnce;
    public static Dictionary<Campaign, lfloat> RubyRewardForMissionEveryWin;
}

/// <summary>
/// Spell counts per campaign. Campaign.None has 0 for all seven kinds. Each other campaign has 1
/// for every kind. Fourth and Update list AddTime before AddMoves, but the keys and values are the
/// same as in the others.
/// </summary>
public class SpellSetup : SpellSetupAbstract
{
    public SpellSetup()
    {
        AvailableSpells = new DictionaryFixed<Campaign, DictionaryFixed<SpellKind, int>>
                              {
                                  {
                                      Campaign.None, new DictionaryFixed<SpellKind, int>
                                                         {
                                                             { SpellKind.TimeFreeze, 0 },
                                                             { SpellKind.Shuffle, 0 },
                                                             { SpellKind.Joker, 0 },
                                                             { SpellKind.Mega, 0 },
                                                             { SpellKind.Killer, 0 },
                                                             { SpellKind.AddMoves, 0 },
                                                             { SpellKind.AddTime, 0 }
                                                         }
                                      },
                                  {
                                      Campaign.FirstCampaign, new DictionaryFixed<SpellKind, int>
                                                                  {
                                                                      { SpellKind.TimeFreeze, 1 },
                                                                      { SpellKind.Shuffle, 1 },
                                                                      { SpellKind.Joker, 1 },
                                                                      { SpellKind.Mega, 1 },
                                                                      { SpellKind.Killer, 1 },
                                                                      { SpellKind.AddMoves, 1 },
                                                                      { SpellKind.AddTime, 1 }
                                                                  }
                                      },
                                  {
                                      Campaign.SecondCampaign, new DictionaryFixed<SpellKind, int>
                                                                   {
                                                                       { SpellKind.TimeFreeze, 1 },
                                                                       { SpellKind.Shuffle, 1 },
                                                                       { SpellKind.Joker, 1 },
                                                                       { SpellKind.Mega, 1 },
                                                                       { SpellKind.Killer, 1 },
                                                                       { SpellKind.AddMoves, 1 },
                                                                       { SpellKind.AddTime, 1 }
                                                                   }
                                      },
                                  {
                                      Campaign.ThirdCampaign, new DictionaryFixed<SpellKind, int>
                                                                  {
                                                                      { SpellKind.TimeFreeze, 1 },
                                                                      { SpellKind.Shuffle, 1 },
                                                                      { SpellKind.Joker, 1 },
                                                                      { SpellKind.Mega, 1 },
                                                                      { SpellKind.Killer, 1 },
                                                                      { SpellKind.AddMoves, 1 },
                                                                      { SpellKind.AddTime, 1 }
                                                                  }
                                      },
                                  {
                                      Campaign.FourthCampaign, new DictionaryFixed<SpellKind, int>
                                                                   {
                                                                       { SpellKind.TimeFreeze, 1 },
                                                                       { SpellKind.Shuffle, 1 },
                                                                       { SpellKind.Joker, 1 },
                                                                       { SpellKind.Mega, 1 },
                                                                       { SpellKind.Killer, 1 },
                                                                       { SpellKind.AddTime, 1 },
                                                                       { SpellKind.AddMoves, 1 }
                                                                   }
                                      },
                                  {
                                      Campaign.Update, new DictionaryFixed<SpellKind, int>
                                                           {
                                                               { SpellKind.TimeFreeze, 1 },
                                                               { SpellKind.Shuffle, 1 },
                                                               { SpellKind.Joker, 1 },
                                                               { SpellKind.Mega, 1 },
                                                               { SpellKind.Killer, 1 },
                                                               { SpellKind.AddTime, 1 },
                                                               { SpellKind.AddMoves, 1 }
                                                           }
                                      }
                              };
    }
}

/// <summary>
/// The game's services and current state, reachable from everywhere.
/// </summary>
public static class The
{
    /// <summary>
    /// These fields have no initializer and are assigned outside this class. Reading one before
    /// startup sets it gives null; RuntimeLevelEditor, for example, depends on editorGui and
    /// scenesLogic being set.
    /// </summary>
    public static Setup setup;
    public static CampaignSetupAbstract campaignSetup;
    public static SpellSetupAbstract spellSetup;
    public static RubySetup rubySetup;
    public static BonusSetup bonusSetup;
    public static PartnerSetup partnerSetup;
    public static LanguageSetup languageSetup;
    public static PaymentService paymentService;
    public static ProgressAbstract progress;
    /// <summary>
    /// RuntimeLevelEditor.Start sets this to GameKind.Editor.
    /// </summary>
    public static GameKind gameKind;
    public static GameLogicAbstract gameLogicAbstract;
    public static LevelConfigAbstract levelAbstract;
    public static ScenesLogic scenesLogic;
    public static EditorGui editorGui;

    /// <summary>
    /// Not cached: each read returns GlobalSetup.projectConfig as it is at that moment. The skin
    /// checks in CampaignSetup therefore reflect the current project config.
    /// </summary>
    public static ProjectConfig config
    {
        get
        {
            return GlobalSetup.projectConfig;
        }
    }
}
