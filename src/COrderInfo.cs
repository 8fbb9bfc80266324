/*
 * COrderInfo carries an order count and an order amount as strings, plus a list of COrderInfoGoods
 * entries. Each entry pairs order fields with Unity layout data: a Transform, a list index and a
 * 3D anchored position. Every constructor fills strings with string.Empty and the list is created
 * inline, so a new object starts with empty text and an empty list rather than null.
 */
using UnityEngine;
using System.Collections.Generic;



public class COrderInfoGoods
{
	/// <summary>
	/// The constructor leaves m_TrParent null, so code reading it must check for null before use.
	/// </summary>
	public Transform m_TrParent;
	/// <summary>
	/// Starts at -1, which no zero-based list position can take, so an entry not yet placed can be
	/// told apart from the first one.
	/// </summary>
	public int m_ListIndex;
	public Vector3 m_AnchoredPos3D;

	public string od_idx;
	public string od_num;
	public string mb_idx;
	public string mb_id;
	public string od_status;
	public string od_title;
	public string od_pay_type;
	public string sts_idx;
	public string od_paymethod;
	/// <summary>
	/// Amounts are stored as strings, so totals or comparisons need parsing first. An unset amount
	/// is string.Empty, which int.Parse rejects, so use TryParse or check for empty first.
	/// </summary>
	public string od_pay_amount;
	public string od_amount;
	public string od_delivery_amount;
	public string od_stemp_amount;
	public string od_point_amount;
	public string od_time_amount;
	public string od_okcash_amount;
	public string od_coupon_amount;
	public string od_total_amount;
	public string sp_idx;
	public string od_ipgum_bank;
	public string od_tno;
	public string od_rno;
	public string od_bank;
	public string od_regdate;
	public string od_paydate;
	public string od_zip;
	public string od_addr1;
	public string od_addr2;
	public string od_hp;
	public string od_safe_hp;
	public string od_msg;
	public string od_subpay_hp;
	public string od_subpay_time;
	public string od_coupon;
	public string cpl_idx;
	public string fc_idx;
	public string rd_idx;
	public string od_okcash_number;
	public string od_delivery_time;
	public string od_flag;
	public string od_cancel_type;
	/// <summary>
	/// This field is named bizalarm here but od_bizalarm in COrderView, so copying between the two
	/// types needs an explicit mapping.
	/// </summary>
	public string bizalarm;
	public string od_reviewed;
	public string shop_settle_date;
	public string sp_name;
	public string main_img;
	public string main_img_thumb;
	public string od_status_txt;

	public COrderInfoGoods()
	{
		m_TrParent = null;
		m_ListIndex = -1;
		m_AnchoredPos3D = Vector3.zero;

		od_idx = string.Empty;
		od_num = string.Empty;
		mb_idx = string.Empty;
		mb_id = string.Empty;
		od_status = string.Empty;
		od_title = string.Empty;
		od_pay_type = string.Empty;
		sts_idx = string.Empty;
		od_paymethod = string.Empty;
		od_pay_amount = string.Empty;
		od_amount = string.Empty;
		od_delivery_amount = string.Empty;
		od_stemp_amount = string.Empty;
		od_point_amount = string.Empty;
		od_time_amount = string.Empty;
		od_okcash_amount = string.Empty;
		od_coupon_amount = string.Empty;
		od_total_amount = string.Empty;
		sp_idx = string.Empty;
		od_ipgum_bank = string.Empty;
		od_tno = string.Empty;
		od_rno = string.Empty;
		od_bank = string.Empty;
		od_regdate = string.Empty;
		od_paydate = string.Empty;
		od_zip = string.Empty;
		od_addr1 = string.Empty;
		od_addr2 = string.Empty;
		od_hp = string.Empty;
		od_safe_hp = string.Empty;
		od_msg = string.Empty;
		od_subpay_hp = string.Empty;
		od_subpay_time = string.Empty;
		od_coupon = string.Empty;
		cpl_idx = string.Empty;
		fc_idx = string.Empty;
		rd_idx = string.Empty;
		od_okcash_number = string.Empty;
		od_delivery_time = string.Empty;
		od_flag = string.Empty;
		od_cancel_type = string.Empty;
		bizalarm = string.Empty;
		od_reviewed = string.Empty;
		shop_settle_date = string.Empty;
		sp_name = string.Empty;
		main_img = string.Empty;
		main_img_thumb = string.Empty;
		od_status_txt = string.Empty;
	}
}



public class COrderInfo
{
	public List<COrderInfoGoods> m_COrderInfoGoodsList = new List<COrderInfoGoods>();

	/// <summary>
	/// order_count and order_amount are plain strings set apart from the list. Nothing here keeps
	/// order_count equal to m_COrderInfoGoodsList.Count.
	/// </summary>
	public string order_count;
	public string order_amount;

	public COrderInfo()
	{
		order_count = string.Empty;
		order_amount = string.Empty;
	}
}
