/*
 * Holds order data as a three-level tree: COrderView has order fields and a list of
 * COrderViewGoods, and each goods entry has a list of COrderViewOptions. The lists are created
 * inline, so a fresh object at any level has an empty list rather than null. Every string field
 * starts as string.Empty. All values are strings, so prices, counts and dates must be parsed by
 * the caller.
 */
using UnityEngine;
using System.Collections.Generic;



public class COrderViewOptions
{
	public string sbl_idx;
	public string sb_idx;
	public string ssb_idx;
	public string sbl_name;
	public string sbl_group_name;
	public string sbl_num;
	public string sbl_type;
	/// <summary>
	/// sbl_price, sbl_sale and sbl_price_sale are separate strings. This class does not derive one
	/// from the others, so whatever fills them must keep them consistent.
	/// </summary>
	public string sbl_price;
	public string sbl_sale;
	public string sbl_price_sale;
	public string sbl_regdate;

	public COrderViewOptions()
	{
		sbl_idx = string.Empty;
		sb_idx = string.Empty;
		ssb_idx = string.Empty;
		sbl_name = string.Empty;
		sbl_group_name = string.Empty;
		sbl_num = string.Empty;
		sbl_type = string.Empty;
		sbl_price = string.Empty;
		sbl_sale = string.Empty;
		sbl_price_sale = string.Empty;
		sbl_regdate = string.Empty;
	}
}



public class COrderViewGoods
{
	public string odl_idx;
	/// <summary>
	/// od_idx repeats the field of the same name on the parent COrderView. Adding an entry to that
	/// parent's list does not check that the two match.
	/// </summary>
	public string od_idx;
	public string sb_idx;
	public string odl_regdate;
	public string mb_id;
	public string sp_idx;
	public string st_idx;
	public string sm_idx;
	public string sts_idx;
	public string sb_name;
	/// <summary>
	/// sb_cnt is text, and the constructor leaves it empty, so handle that case before treating it
	/// as a quantity.
	/// </summary>
	public string sb_cnt;
	public string ts_idx;
	public string sb_timesale_start;
	public string sb_timesale_end;
	public string sb_persent;
	public string sb_status;
	public string sm_img;
	public string sb_price;
	public string sm_img_thumb;

	/// <summary>
	/// These options belong to this goods entry only. An empty list means none were added, and code
	/// that loops over it simply does nothing.
	/// </summary>
	public List<COrderViewOptions> m_COrderViewOptionsList = new List<COrderViewOptions>();

	public COrderViewGoods()
	{
		odl_idx = string.Empty;
		od_idx = string.Empty;
		sb_idx = string.Empty;
		odl_regdate = string.Empty;
		mb_id = string.Empty;
		sp_idx = string.Empty;
		st_idx = string.Empty;
		sm_idx = string.Empty;
		sts_idx = string.Empty;
		sb_name = string.Empty;
		sb_cnt = string.Empty;
		ts_idx = string.Empty;
		sb_timesale_start = string.Empty;
		sb_timesale_end = string.Empty;
		sb_persent = string.Empty;
		sb_status = string.Empty;
		sm_img = string.Empty;
		sb_price = string.Empty;
		sm_img_thumb = string.Empty;
	}
}



/// <summary>
/// Unlike COrderInfoGoods, this type has no sp_name, image or od_status_txt fields and no Transform
/// layout data.
/// </summary>
public class COrderView
{
	public string od_idx;
	public string od_num;
	public string mb_idx;
	public string mb_id;
	public string od_status;
	public string od_title;
	public string od_pay_type;
	public string sts_idx;
	public string od_paymethod;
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
	/// <summary>
	/// od_ipgum_name and od_ipgum_num have no counterpart in COrderInfoGoods, so a list entry
	/// cannot supply them.
	/// </summary>
	public string od_ipgum_name;
	public string od_ipgum_num;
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
	/// od_bizalarm matches bizalarm in COrderInfoGoods. Because the names differ, a field-by-name
	/// mapping between the two types misses it.
	/// </summary>
	public string od_bizalarm;
	public string od_reviewed;
	public string shop_settle_date;

	public List<COrderViewGoods> m_COrderViewGoodsList = new List<COrderViewGoods>();

	public COrderView()
	{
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
		od_ipgum_name = string.Empty;
		od_ipgum_num = string.Empty;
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
		od_bizalarm = string.Empty;
		od_reviewed = string.Empty;
		shop_settle_date = string.Empty;
	}
}
