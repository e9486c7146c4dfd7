// Stand-in for the Kakao SDK's data holders: the local user, the friends lists and the response handler.
using System.Collections.Generic;

public class KakaoLocalUser
{
	public static KakaoLocalUser Instance;

	public string nickName;
	public string hashedTalkUserId;
	public string userId;
	public string profileImageUrl;
	public string countryIso;
	public bool messageBlocked;
}

public class KakaoFriends
{
	public static KakaoFriends Instance;

	public class Friend
	{
		public string userid;
		public string nickname;
		public string profileImageUrl;
	}

	// Every friend; appFriends holds those who also play.
	public List<Friend> friends = new List<Friend>();
	public List<Friend> appFriends = new List<Friend>();
}

public class KakaoResponseHandler
{
	public delegate void CompleteDelegate();
	public delegate void ErrorDelegate(string status, string message);
	public delegate void AuthorizedDelegate(bool authorized);

	public static KakaoResponseHandler Instance = new KakaoResponseHandler();

	// The token callback given to Init.
	public CompleteDelegate tokens;
}
