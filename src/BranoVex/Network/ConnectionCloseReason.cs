/*
 * Lists the reasons a network connection can be closed, with ordinals starting at zero.
 */
namespace BranoVex.Network
{
	public enum ConnectionCloseReason { 
		NOT_AUTHED, 
		END_OF_HANDLING, 
		ERROR, 
		ENCRIPTION_ERROR, 
		SOMEBODY_LOGGED_IN_ON_ACC,
		SERVER_RESTART,
		INCOMPATIBLE,
		KICK,
		BAN
	}
}
