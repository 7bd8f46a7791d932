/*
 * Builds URLs for statistics queries against the backend server and passes each one, with the
 * caller's receiver, to the shared HttpRequestManager. Every public method takes the same path:
 * RequestHeader gives the server name plus a fixed port, a path template is filled with IDs and
 * day, month or quarter numbers by string.Format, and the two strings are joined and sent. No
 * reply is handled here; results reach the receiver through the request manager. The class keeps
 * no per-request state, so the methods can be called in any order.
 */
using GalroLio.Backend;

namespace GalroLio
{
	public class StatRequestSender
	{
		/// <summary>
		/// Its ServerName is read again for every request rather than stored, so each URL uses the
		/// connection's current value.
		/// </summary>
		readonly Connection _connection;
		HttpRequestManager _requestManager;

		/// <summary>
		/// Appended after a colon to the server name in every request URL.
		/// </summary>
		const ushort HTTP_PORT							= 51274;

		/// <summary>
		/// Each template starts with a slash so it follows the host:port header directly, and its
		/// values are joined by '&amp;' as bare values rather than name=value pairs, so only their
		/// position gives them meaning; for example, product 7 and quarter 3 give
		/// "/database/productquarter?7&amp;3".
		/// </summary>
		const string PRODUCT_QUARTER_REQUEST			= "/database/productquarter?{0}&{1}";
		const string PRODUCT_GRAPH_REQUEST				= "/database/productgraph?{0}&{1}&{2}";
		const string PRODUCT_MONTH_GRAPH_REQUEST	= "/database/productmonthgraph?{0}&{1}&{2}";
		const string FUNCTION_QUARTER_REQUEST 		= "/database/functionquarter?{0}&{1}";
		const string FUNCTION_SHARES_REQUEST 			= "/database/functionshares?{0}&{1}&{2}";
		const string MARKET_DEMAND_REQUEST 				= "/database/marketdemandgraph?{0}&{1}&{2}";
		const string NETWORTH_GRAPH_REQUEST				= "/database/networthgraph?{0}&{1}";
		const string NETWORTH_QUARTER_REQUEST			= "/database/networthquarter?{0}&{1}";
		const string TRANSACTION_GRAPH_REQUEST		= "/database/transactiongraph?{0}&{1}&{2}";
		const string TRANSACTION_QUARTER_REQUEST	= "/database/transactionquarter?{0}&{1}";



		public StatRequestSender(Connection connection, HttpRequestManager requestManager)
		{
			_connection = connection;
			_requestManager = requestManager;
		}



		/// <summary>
		/// For a ServerName of "host" this yields "host:51274"; no scheme is added, and the
		/// templates supply the leading slash.
		/// </summary>
		string RequestHeader()
		{
			string headerString = _connection.ServerName + ":" + HTTP_PORT;

			return headerString;
		}

		/// <summary>
		/// Fills the product quarter template with the product ID and the quarter value, in that
		/// order.
		/// </summary>
		public void RequestProductMonth(HttpRequestManager.Receiver receiver, uint productID, int quarter)
		{
			string requestString = RequestHeader() + string.Format(PRODUCT_QUARTER_REQUEST, productID, quarter);

			_requestManager.SendRequest(requestString, receiver);
		}
		
		/// <summary>
		/// The day range is passed through as given, start before end, with no check that startDay
		/// is not after endDay.
		/// </summary>
		public void RequestProductGraph(HttpRequestManager.Receiver receiver, uint productID, int startDay, int endDay)
		{
			string requestString = RequestHeader() + string.Format(PRODUCT_GRAPH_REQUEST, productID, startDay, endDay);

			_requestManager.SendRequest(requestString, receiver);
		}
		
		public void RequestProductMonthGraph(HttpRequestManager.Receiver receiver, uint productID, int startMonth, int endMonth)
		{
			string requestString = RequestHeader() + string.Format(PRODUCT_MONTH_GRAPH_REQUEST, productID, startMonth, endMonth);

			_requestManager.SendRequest(requestString, receiver);
		}
		
		public void RequestFunctionShares(HttpRequestManager.Receiver receiver, uint functionID, int startDay, int endDay)
		{
			string requestString = RequestHeader() + string.Format(FUNCTION_SHARES_REQUEST, functionID, startDay, endDay);
			
			_requestManager.SendRequest(requestString, receiver);
		}
		
		public void RequestFunctionQuarter(HttpRequestManager.Receiver receiver, uint functionID, int quarter)
		{
			string requestString = RequestHeader() + string.Format(FUNCTION_QUARTER_REQUEST, functionID, quarter);
			
			_requestManager.SendRequest(requestString, receiver);
		}

		public void RequestMarketDemand(HttpRequestManager.Receiver receiver, uint marketSegmentID, int startDay, int endDay)
		{
			string requestString = RequestHeader() + string.Format(MARKET_DEMAND_REQUEST, marketSegmentID, startDay, endDay);
			
			_requestManager.SendRequest(requestString, receiver);
		}
		
		/// <summary>
		/// Unlike the other graph requests, this one takes no entity ID; only the day range fills
		/// the template's two placeholders.
		/// </summary>
		public void RequestNetworthGraph(HttpRequestManager.Receiver receiver, int startDay, int endDay)
		{
			string requestString = RequestHeader() + string.Format(NETWORTH_GRAPH_REQUEST, startDay, endDay);
			
			_requestManager.SendRequest(requestString, receiver);
		}
		
		/// <summary>
		/// The month value fills the second placeholder of the networth quarter template.
		/// </summary>
		public void RequestNetworthMonth(HttpRequestManager.Receiver receiver, uint companyID, int month)
		{
			string requestString = RequestHeader() + string.Format(NETWORTH_QUARTER_REQUEST, companyID, month);
			
			_requestManager.SendRequest(requestString, receiver);
		}
		
		public void RequestTransactionGraph(HttpRequestManager.Receiver receiver, uint companyID, int startDay, int endDay)
		{
			string requestString = RequestHeader() + string.Format(TRANSACTION_GRAPH_REQUEST, companyID, startDay, endDay);
			
			_requestManager.SendRequest(requestString, receiver);
		}
		
		public void RequestTransactionMonth(HttpRequestManager.Receiver receiver, uint companyID, int month)
		{
			string requestString = RequestHeader() + string.Format(TRANSACTION_QUARTER_REQUEST, companyID, month);
			
			_requestManager.SendRequest(requestString, receiver);
		}
	}
}
