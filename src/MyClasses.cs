/*
 * Plain data holders with no behaviour. Constructors set strings to string.Empty, numbers to 0 and
 * references to null, and set m_Index to -1, a value no zero-based position uses. The one
 * exception is m_bNeedUpdate, which starts true.
 */
using UnityEngine;
using System.Security.Cryptography.X509Certificates;





public class CMyDBNetInfo
{
	public string	m_Id;
	public string	m_Msg;
	public string	m_ExStr;
	public int		m_ExN;
	public string	m_PhpFileName;

	public CMyDBNetInfo()
	{
		m_Id = string.Empty;
		m_Msg = string.Empty;
		m_ExStr = string.Empty;
		m_ExN = 0;
		m_PhpFileName = string.Empty;
	}
}
	



public class CMyImageInfo
{
	public string	m_Url;
	/// <summary>
	/// Starts true, so a fresh entry reports that its Texture2D and Sprite, both null, still need
	/// to be set.
	/// </summary>
	public bool		m_bNeedUpdate;
	public Texture2D	m_Image;
	public Sprite	m_Sprite;

	public CMyImageInfo()
	{
		m_Url = string.Empty;
		m_bNeedUpdate = true;
		m_Image = null;
		m_Sprite = null;
	}
}
	



public class CCampaignInfo
{
	public int		m_Index;
	public string	m_Title;		
	public string	m_ImageUrl;	
	public string	m_Desc;		
	public string	m_Url;			
	public int		m_DonationGold;
	public int		m_TotalDonation;
	public string	m_Accept;
	public string	m_SubmitDate;
	public string	m_SubmitId;
	/// <summary>
	/// m_B_TotalDonation is kept apart from m_TotalDonation. Both start at 0, and nothing here
	/// links them.
	/// </summary>
	public int		m_B_TotalDonation;

	public CCampaignInfo()
	{
		m_Index = -1;
		m_Title = string.Empty;		
		m_ImageUrl = string.Empty;	
		m_Desc = string.Empty;		
		m_Url = string.Empty;			
		m_DonationGold = 0;
		m_TotalDonation = 0;
		m_Accept = string.Empty;
		m_SubmitDate = string.Empty;
		m_SubmitId = string.Empty;
		m_B_TotalDonation = 0;
	}
}
	


public class CMemberInfo
{
	public int		m_Index;
	public string	m_UserId;
	public string	m_Nickname;
	public int		m_Exp;
	public int		m_PlateNum;
	public int		m_Gold;
	public int		m_Sand;
	public string	m_Block;

	public CMemberInfo()
	{
		m_Index = -1;
		m_UserId = string.Empty;
		m_Nickname = string.Empty;
		m_Exp = 0;
		m_PlateNum = 0;
		m_Gold = 0;
		m_Sand = 0;
		m_Block = string.Empty;
	}
}
