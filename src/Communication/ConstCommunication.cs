/*
 * Holds the strings shared by the communication classes: error texts passed back through errMsg,
 * the server endpoints, query-string pieces, and the request codes that HttpConnection.getRequest
 * sends as the event value.
 */
namespace Communication
{
	public class ConstCommunication
	{
		/// <summary>
		/// TokenKeyCommunication returns these through its errMsg ref parameter and sets
		/// VARIABLE_EMPTY_STRING when a request has started without error.
		/// </summary>
		public const string VARIABLE_ERROR_INVALID_USERID_PARAM = "ERROR: Invalid User ID";
		public const string VARIABLE_ERROR_INVALID_TOKEN_KEY_PARAM = "ERROR: Invalid token key";
		public const string VARIABLE_ERROR_INVALID_REQUEST_TYPE_PARAM = "ERROR: Invalid request type";
		public const string VARIABLE_ERROR_INVALID_PARAMS_LIST = "ERROR: Invalid params list";
		public const string SERVER_CONNECTION_ERROR = "ERROR: Cannot Connect to Server";

		/// <summary>
		/// Both endpoints below are built from this base, so changing it moves both of them.
		/// </summary>
		public const string SERVER_BASE_URL = "https://www.rewards-server.example/wreward/";
		/// <summary>
		/// Ends in a query separator, so TokenKeyCommunication appends the u_id parameter straight
		/// after it.
		/// </summary>
		public const string SERVER_URL_TOKEN = SERVER_BASE_URL + "token.php?";
		/// <summary>
		/// HttpConnection.getRequest posts its JSON form field to this endpoint.
		/// </summary>
		public const string SERVER_URL_INDEX = SERVER_BASE_URL + "index_wheel.php";

		/* Common */
		public const string VARIABLE_EMPTY_STRING = "";
		/// <summary>
		/// These fragments are joined by plain concatenation; for example, u_id= plus a user id,
		/// then &amp; and tokenkey= plus the key.
		/// </summary>
		public const string VARIABLE_AMPERSEN_STRING = "&";
		public const string VARIABLE_PARAM_TOKEN = "tokenkey=";
		public const string VARIABLE_PARAM_FBID = "fbid=";
		public const string VARIABLE_PARAM_USERID = "u_id=";

		/// <summary>
		/// Each code goes out verbatim as the event value, so editing one changes what the server
		/// receives for that request.
		/// </summary>
		public const string VARIABLE_REQUEST_REGISTER_USER = "reguser";
		public const string VARIABLE_REQUEST_UPDATE_USER = "upduser";
		public const string VARIABLE_REQUEST_GET_USER = "getuser";
		public const string VARIABLE_REQUEST_DO_RATE = "dorate";
		public const string VARIABLE_REQUEST_ADD_STAR = "addstar";
		public const string VARIABLE_REQUEST_ADD_TAP = "addtap";
		public const string VARIABLE_REQUEST_ADD_POINTS = "addpnts";
		public const string VARIABLE_REQUEST_ADD_CHECKIN = "addchkn";
		public const string VARIABLE_REQUEST_REGEN_STAR = "regenstar";
		public const string VARIABLE_REQUEST_SWITCH_DEVICE = "swtchdvc";
		public const string VARIABLE_REQUEST_GET_SPINNUM = "getspinnum";
		public const string VARIABLE_REQUEST_SHARE_FB = "sharefb";
		public const string VARIABLE_REQUEST_GET_CHECKIN = "getchkn";
		public const string VARIABLE_REQUEST_GET_WINNERS = "getwnnrs";
		public const string VARIABLE_REQUEST_GET_EMAILS = "emls";
		public const string VARIABLE_REQUEST_SETUP_NEWSLETTER = "stpnwsltr";
		public const string VARIABLE_REQUEST_RESET_NEWSLETTER = "rstnwsltr";
		public const string VARIABLE_REQUEST_TEST_SEND_CRON = "tstcron";
		public const string VARIABLE_REQUEST_INV_FB_FRIEND = "invfbfrn";
		public const string VARIABLE_REQUEST_GET_LEADERBOARD_PIC = "getldrp";
		public const string VARIABLE_REQUEST_GET_FRIEND_LONGEST_TRAVEL = "gettrvl";
		public const string VARIABLE_REQUEST_SEND_REQUEST = "sendreq";
		public const string VARIABLE_REQUEST_ANSWER_REQUEST = "ansrreq";
		public const string VARIABLE_REQUEST_RECEIVE_REQUEST = "rcvreq";
		public const string VARIABLE_REQUEST_REDEEM_PULSA = "rdmpls";
	}
}
