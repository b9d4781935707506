/*
 * An abstract MonoBehaviour that offers empty virtual callbacks for the results of Facebook login,
 * wall posts, friend invites, screenshot posts and avatar fetches. A subclass overrides only the
 * callbacks it needs, and the rest do nothing.
 */
using UnityEngine;

public abstract class IFBUtil : MonoBehaviour {

	protected IFBUtil()
	{

	}
	public virtual void OnLoginSuccess()
	{

	}
	
	public virtual void OnLoginFailed(string errorMessage)
	{

	}

	public virtual void OnPostWallSuccess()
	{

	}
	
	public virtual void OnPostWallFailed(string errorMessage)
	{

	}

	public virtual void OnInviteFriendSuccess()
	{

	}
	
	public virtual void OnInviteFriendFailed(string errorMessage)
	{

	}

	public virtual void OnPostScreenShotSuccess()
	{

	}
	
	public virtual void OnPostScreenShotFailed(string errorMessage)
	{

	}

	public virtual void OnGetUserAvatarComplete(Texture2D avatar)
	{

	}

	public virtual void OnGetUserAvatarFailed(string errorMessage)
	{

	}
}
