/// <summary>
/// Coupon use result: SUCCESS is 0, then USED_COUPON 1 and EXPIRED_COUPON 2.
/// </summary>
public enum CouponStatus
{
	SUCCESS = 0,
	USED_COUPON,
	EXPIRED_COUPON,
}
