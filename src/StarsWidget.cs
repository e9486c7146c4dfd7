/*
 * Shows a level's score, best score, target text and per-star score thresholds, and draws up to
 * four star or medal sprites. SetLevelConfig must be called first: it stores the level and score
 * and counts the stars already earned by the best score. Without animation it sets the final look
 * at once. With animation it zeroes the score, dims the stars and records how many stars the
 * current score earns; StartAnimation then tweens the score and lights the stars one by one
 * through completion callbacks. The static helpers compute the star-map sprite and threshold texts
 * from a level config alone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class StarsWidget : MonoBehaviour {

	/// <summary>
	/// Sprite names for a star map, chosen by how many of the four score thresholds the best score
	/// reaches.
	/// </summary>
	private const string StarMap0="star-map-0";
	private const string StarMap1="star-map-1";
	private const string StarMap2="star-map-2";
	private const string StarMap3="star-map-3";
	private const string StarMap4="star-map-4";


	/// <summary>
	/// Duration of each star's fly-in, also used as the alpha of the dimmed and pre-animation star
	/// colours.
	/// </summary>
	private const float StarAnimTime=0.4f;
	private const float PosTween=20;
	private const float SizeTween=50;

	public UILabel scoreLabel, nextTargetLabel, scoreBestLabel;
	public UISprite star1, star2, star3, star4;

	public UISprite starIcon;

	public UILabel star1label,star2label,star3label,star4label;

    public bool medals;

    public bool timeScore;
	public bool formatScore;
	public bool formatStarScore;



	LevelConfigAbstract currentLevel;
	/// <summary>
	/// Stars earned by the saved best score; GotStar compares against this, not the current score.
	/// </summary>
	int gotMaxStars;
	int currentScore = 0;

	/// <summary>
	/// Index 0 holds a placeholder in both lists, so entry n matches star number n.
	/// </summary>
	List<GameObject> stars = new List<GameObject>();
	List<Vector3> starPos = new List<Vector3>();
	/// <summary>
	/// Stars earned by the score being animated; the star chain stops after this number.
	/// </summary>
	int newAnimatedStarsCount;

	public void SetLevelConfig (LevelConfigAbstract newcurrentLevel, int newCurrentScore = 0, bool animation=false) {
		currentLevel = newcurrentLevel;
		currentScore = newCurrentScore;
		int bestScore= ProgressLogic.GetLevelScores (currentLevel.Campaign, currentLevel.Index);
		// A score of 0 means "show the best score", so the default call displays saved progress.
		if (currentScore == 0) {
			currentScore = bestScore;
		}
		// newStars comes from the score passed in, while gotMaxStars below comes from the best
		// score.
		int newStars = ProgressLogic.GetStars(currentLevel,currentScore);
		
		if (starIcon!=null) {
			SetStarCount(currentLevel,starIcon);
		}
		
		
		gotMaxStars = ProgressLogic.GetStars (currentLevel, bestScore);
		
		SetCurrentTarget ();
		SetBestScore (bestScore);
		SetStarsLabels(currentLevel,star1label,star2label,star3label,star4label,timeScore,formatStarScore);
		
		if (animation) {
			// The label starts at 0 and the stars start dimmed so that StartAnimation can raise
			// them.
			SetCurrentScore (0);
			SetStarsPassive ();
			SetStars (newStars,gotMaxStars);
		} else {
			SetCurrentScore (currentScore);
			SetStarsActive ();
		}

	}
	
	public static void SetStarCount(LevelConfigAbstract currentLevel,UISprite starMap) {
		if (currentLevel!=null) {
			int bestScore = ProgressLogic.GetLevelScores (currentLevel.Campaign, currentLevel.Index);
            // A completed level whose best score sits between 3 and the one-star threshold is
            // raised to that threshold, so it shows at least one star; e.g. with a threshold of
            // 1000, a best of 500 counts as 1000. Only the local value changes, and the raise
            // happens only when The.progress is non-null.
            if (bestScore > 2 && bestScore < currentLevel.GetNeededScoreFor(1) && The.progress!=null) {
                if (ProgressLogic.IsLevelCompleted(currentLevel)) {
                    bestScore = currentLevel.GetNeededScoreFor(1);
                }
            }
            // Counts thresholds reached in order; e.g. with thresholds 1000/2000/3000/4000 a best
            // of 2500 reaches two and gets StarMap2. A null level also gets StarMap0.
            if (bestScore >= currentLevel.GetNeededScoreFor(1)) {
				if (bestScore >= currentLevel.GetNeededScoreFor(2)) {
					if (bestScore >= currentLevel.GetNeededScoreFor(3)) {
						if (bestScore >= currentLevel.GetNeededScoreFor(4)) {
							starMap.spriteName=StarMap4;
						} else {
							starMap.spriteName=StarMap3;
						}
					} else {
						starMap.spriteName=StarMap2;
					}
				} else {
					starMap.spriteName=StarMap1;
				}
			} else {
				starMap.spriteName=StarMap0;
			}
		} else {
			starMap.spriteName=StarMap0;
		} 
	}
	
	/// <summary>
	/// Only non-null labels are written, so callers can pass just the labels they have.
	/// </summary>
	public static void SetStarsLabels(LevelConfigAbstract currentLevel,UILabel star1Label=null, UILabel star2Label=null, UILabel star3Label=null, UILabel star4Label=null, bool timeScore = false, bool formatStarScore = false) {

		if (star1Label != null) {
			star1Label.text = GetScoreTextByStars (currentLevel, 1, timeScore, formatStarScore);
		}
		
		if (star2Label != null) {
			star2Label.text = GetScoreTextByStars (currentLevel, 2, timeScore, formatStarScore);
		}
		
		if (star3Label != null) {
			star3Label.text = GetScoreTextByStars (currentLevel, 3, timeScore, formatStarScore);
		}
		
		if (star4Label != null) {
			star4Label.text = GetScoreTextByStars (currentLevel, 4, timeScore, formatStarScore);
		}
	}
	
	/// <summary>
	/// For timed levels star 1 passes 0 to GetScoreText, which converts it to the full time limit.
	/// Other stars pass their threshold, which is also converted from used time to time left.
	/// Untimed thresholds use the localized "ScoreStarFormat" key for that star number, or the bare
	/// number.
	/// </summary>
	private static string GetScoreTextByStars(LevelConfigAbstract currentLevel, int stars, bool timeScore, bool formatStarScore) {
        int score= currentLevel.GetNeededScoreFor(stars);
		if (timeScore) {
            int scoreToDisplay = stars==1 ? 0 : score;
            return GetScoreText(currentLevel, scoreToDisplay, true, formatStarScore);
		}
		if (formatStarScore) {
			return string.Format(Localization.Get("ScoreStarFormat" + stars), score);
		}
		return score.ToString();
	}
	
	private static string GetScoreText(LevelConfigAbstract currentLevel, int score, bool timeScore, bool formatScore) {
		// Timed scores are converted before formatting, so the text shows time left rather than
		// time used.
		score = GetScore (currentLevel, score, timeScore);
		string scoreString = string.Empty;

		if (timeScore) {
			// Integer seconds become m:ss, e.g. 125 gives "2:05".
			scoreString = string.Format ("{0:0}:{1:00}", Mathf.Floor (score/60), (score%60));
		} else {
			scoreString = score.ToString ();
		}
		if (formatScore) {
			return string.Format (Localization.Get ("YourScoreFormat"), scoreString);
		}
		return scoreString;
	}
	
	public static int GetScore(LevelConfigAbstract currentLevel, int score, bool timeScore) {
		// For timed levels the result is the limit from GetLimitUsingDynamicDifficulty for
		// TimeLimit minus the score; e.g. a limit of 90 and a score of 30 give 60. Untimed scores
		// pass through unchanged.
		return timeScore ? GlobalLogic.GetLimitUsingDynamicDifficulty (currentLevel, currentLevel.TimeLimit) - score : score;
	}
	
	private bool GotStar(int starNumber) {
        return gotMaxStars >= starNumber;
	}
	
	private void SetStarActiveAfterAnimation(UISprite star, int starNumber) {
        // Star numbers outside 1–4 keep the bronze medal.
        if (medals) {
            string currentStatus = "medal-bronze";

            switch (starNumber) {
                case 1:
                    currentStatus = "medal-bronze";
                    break;
                case 2:
                    currentStatus = "medal-silver";
                    break;
                case 3:
                    currentStatus = "medal-gold";
                    break;
                case 4:
                    currentStatus = "medal-platinum";
                    break;
            }
            SetSpriteColor(star, Color.white, currentStatus);
        } else {
            SetSpriteColor(star, Color.white,  "star");
        }
    }

    private void SetStarsPassive() {
		// Only star1 is checked here; a missing star2–star4 is logged by SetSpriteColor instead.
		if (star1 == null) {
			Debug.Log("No stars in widget!");
			return;
		}
        var atlas = star1.atlas;
        if (medals) {
            // Pre-animation colours are translucent (alpha 0.4): black for stars not yet earned,
            // white for ones earned earlier.
            Color disabledStar = new Color(0, 0, 0, StarAnimTime);
            Color enabledStar = new Color(1, 1, 1, StarAnimTime);

            SetSpriteColor(star1, GotStar(1) ? enabledStar :  disabledStar, "medal-bronze");
            SetSpriteColor(star2, GotStar(2) ? enabledStar :  disabledStar, "medal-silver");
            SetSpriteColor(star3, GotStar(3) ? enabledStar :  disabledStar, "medal-gold");
            SetSpriteColor(star4, GotStar(4) ? enabledStar :  disabledStar, "medal-gold");
        } else {
            Color disabledStar = new Color(0, 0, 0, StarAnimTime);
            Color enabledStar = new Color(1, 1, 1, StarAnimTime);

            // When the atlas has both state sprites, earned stars use the pressed sprite and
            // unearned ones the disabled sprite at full white; otherwise colour tints mark the
            // state.
            if (atlas.GetSprite("star__disabled") != null && atlas.GetSprite("star__pressed") != null) {
                SetSpriteColor(star1, Color.white, GotStar(1) ? "star__pressed" : "star__disabled");
                SetSpriteColor(star2, Color.white, GotStar(2) ? "star__pressed" : "star__disabled");
                SetSpriteColor(star3, Color.white, GotStar(3) ? "star__pressed" : "star__disabled");
                SetSpriteColor(star4, Color.white, GotStar(4) ? "star__pressed" : "star__disabled");
            } else {
                SetSpriteColor(star1, GotStar(1) ? enabledStar : disabledStar, "star");
                SetSpriteColor(star2, GotStar(2) ? enabledStar : disabledStar, "star");
                SetSpriteColor(star3, GotStar(3) ? enabledStar : disabledStar, "star");
                SetSpriteColor(star4, GotStar(4) ? enabledStar : disabledStar, "star");
            }
        }
    }

	private void SetStarsActive() {
		// star1 to star3 are required here; star4 may be absent and is then only logged.
		if (star1 == null || star2 == null || star3 == null) {
			return;
		}
		Color disabledStar=new Color(0,0,0,StarAnimTime);
		// Earned stars are opaque white; unearned ones use the translucent black.
		Color enabledStar=Color.white;
        var atlas = star1.atlas;
        if (medals) {
            SetSpriteColor(star1, GotStar(1) ? enabledStar : disabledStar, "medal-bronze");
            SetSpriteColor(star2, GotStar(2) ? enabledStar : disabledStar, "medal-silver");
            SetSpriteColor(star3, GotStar(3) ? enabledStar : disabledStar, "medal-gold");
            SetSpriteColor(star4, GotStar(4) ? enabledStar : disabledStar, "medal-platinum");
        } else if (atlas.GetSprite("star__disabled") != null) {
            SetSpriteColor(star1, Color.white, GotStar(1) ? "star" : "star__disabled");
            SetSpriteColor(star2, Color.white, GotStar(2) ? "star" : "star__disabled");
            SetSpriteColor(star3, Color.white, GotStar(3) ? "star" : "star__disabled");
            SetSpriteColor(star4, Color.white, GotStar(4) ? "star" : "star__disabled");
        } else {
            SetSpriteColor(star1, GotStar(1) ? enabledStar : disabledStar, "star");
            SetSpriteColor(star2, GotStar(2) ? enabledStar : disabledStar, "star");
            SetSpriteColor(star3, GotStar(3) ? enabledStar : disabledStar, "star");
            SetSpriteColor(star4, GotStar(4) ? enabledStar : disabledStar, "star");
		}
	}
	
	private static void SetSpriteColor(UISprite star, Color spriteColor, string spriteName) {
		if (star!=null) {
			star.spriteName = spriteName;
			star.color = spriteColor;
		} else {
			// A missing sprite is logged instead of throwing, so the widget works with fewer than
			// four stars.
			Debug.Log("No star found for: " + spriteName);
		}

	}

	void SetCurrentTarget () {
		if (nextTargetLabel != null) {
			nextTargetLabel.text = currentLevel.GetTargetText();
		}

	}

	public void SetCurrentScore (int score, bool setAnimation=false) {
		if (scoreLabel != null ) {
			// The animated path tweens the label from 0 to the converted score, passing the format
			// and the timed flag to the tween. The plain path formats the text directly through
			// GetScoreText.
			if (setAnimation) {
				TweenLabelText textWidget = TweenLabelText.Begin (scoreLabel.gameObject,1, GetScore(currentLevel,score,timeScore));
				if (formatScore) {
					textWidget.format = Localization.Get("YourScoreFormat");
				}
				textWidget.from = 0;
				textWidget.seconds = timeScore;
			} else {
				scoreLabel.text =  GetScoreText(currentLevel,score,timeScore,formatScore); 
				
			}
		}
	}
	
	public void SetBestScore (int levelScores) {
		if (scoreBestLabel != null) {
			// A best score of zero or less clears the label. A positive one is shown through
			// "YourScoreBest" without the "YourScoreFormat" wrapper.
			if (levelScores > 0) {
				string bestScorePopupFormat = Localization.Get ("YourScoreBest");
				scoreBestLabel.text = string.Format(bestScorePopupFormat, GetScoreText (currentLevel, levelScores, timeScore, false));

			} else {
				scoreBestLabel.text = string.Empty;
			}
		}
	}
	


	public void StartTestAnimation() {
		Debug.Log("StartTestAnimation");
		// Replaces the global game logic and level with generated test values before running an
		// animated setup.
		The.gameLogicAbstract= GuiTestUtils.GenerateRandomGameLogic();
		The.levelAbstract = GuiTestUtils.GetDevLevel();
		SetLevelConfig(The.levelAbstract,(int)The.gameLogicAbstract.score,true);
	}

	private void PrepareAnimation() {
		// The lists are built once and then reused; star1 to star3 must exist, and star4 is added
		// only if present, so the lists have 4 or 5 entries.
		if(stars.Count==0) {
			stars = new List<GameObject> ();
			stars.Add (null);
			stars.Add (star1.gameObject);
			stars.Add (star2.gameObject);
			stars.Add (star3.gameObject);
			if (star4!=null) {
				stars.Add (star4.gameObject);
			}
		}

		if (starPos.Count == 0) {
			starPos = new List<Vector3>();
			starPos.Add(Vector3.zero);
			starPos.Add (star1.transform.localPosition);
			starPos.Add (star2.transform.localPosition);
			starPos.Add (star3.transform.localPosition);
			if (star4!=null) {	
				starPos.Add (star4.transform.localPosition);
			}
		}
	}

	/// <summary>
	/// Call only after SetLevelConfig with animation set; the score tween starts before the star
	/// lists are prepared.
	/// </summary>
	public void StartAnimation() {
		SetCurrentScore (currentScore, true);
		Debug.Log ("Start animation");
		PrepareAnimation();
		StartStarsAnimation();
	}
	


	/// <summary>
	/// Only newStarCount is kept; maxStarCount is only logged.
	/// </summary>
	public void SetStars(int newStarCount, int maxStarCount) {
		Debug.Log ("New stars: " + newStarCount + " - old = " + maxStarCount);
		newAnimatedStarsCount = newStarCount;
	}

	internal void StartStarsAnimation() {
        // With zero new stars nothing animates, and the stars stay in their dimmed state.
        if (newAnimatedStarsCount > 0) {
			AnimateStar(1);
		}
	}

	private void AnimateStarOnPlace(int currentStar) {
        Debug.Log("Got star:" + currentStar);
		if (currentStar > 0) {
			// Stops when the star list has no entry for this number, e.g. star 4 when no star4
			// sprite exists.
			if ( stars.Count <= currentStar ) {
                Debug.Log("Not animating star:" + currentStar);
				return;
			}
			UISprite r = stars[currentStar].GetComponent<UISprite>();
			// Lights the star with its final sprite, then adds particles and a ghost effect on it.
			SetStarActiveAfterAnimation(r, currentStar);
			GuiSettings.SpawnStarParticles(r.gameObject);
			UIUtils.AnimateGhost(r.gameObject, 2f, 0.5f);
		}
	}
	
	private void AnimateStar(int starNumb) {
		if ( stars.Count <= starNumb ) {
            Debug.Log("Not animating star:" + starNumb);
			return;
		}
		GameObject current = stars[starNumb];
		// Each star flies in and, on completion, lights up and starts the next one. With
		// newAnimatedStarsCount = 3, stars 1, 2 and 3 animate and the chain ends after star 3.
		UIUtils.AnimateGhostBack(current, SizeTween, PosTween, StarAnimTime, () => {
			AnimateStarOnPlace(starNumb);
            if (starNumb< newAnimatedStarsCount) {
				AnimateStar(starNumb+1);
			}
		});
	}

}
