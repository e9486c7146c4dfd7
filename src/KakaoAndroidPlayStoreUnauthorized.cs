/// <summary>
/// A Kakao-only Play Store variant: play is disallowed, Kakao is the sole enabled login, the
/// partner kind is KakaoUnauthorized and the default language is Korean.
/// </summary>
class KakaoAndroidPlayStoreUnauthorized : AndroidPlayStore
{
	public override bool CanPlay ()
	{
		return false;
	}

	public override PartnerKind GetCurrentPartnerKind ()
	{
		return PartnerKind.KakaoUnauthorized;
	}

	public override bool CanLoginWithGoogle ()
	{
		return false;
	}

	public override bool CanLoginWithFacebook ()
	{
		return false;
	}

	public override bool CanLoginWithOk ()
	{
		return false;
	}

	public override bool CanLoginWithKakao ()
	{
		return true;
	}


	public override Language GetDefaultLanguage ()
	{
		return Language.Korean;
	}
}
