/*
 * Groups shared constants into nested classes: the server return code, layer names, request paths,
 * order and bill status codes with their display texts, authentication item IDs and statuses, a
 * password length limit and user types.
 */
using UnityEngine;

public class ConstData
{
    public class RtnCode
    {
        /// <summary>
        /// Return codes are strings, so success is compared as the text "0", not as a number.
        /// </summary>
        public const string SUCCESS = "0";
    }

    public class Layer
    {
        /// <summary>
        /// Layer names are passed as strings; UI_Alert is the same name that AlertDialog passes to
        /// Util.ToUILayer.
        /// </summary>
        public const string UI = "UI";
        public const string UI_Second = "UI_Second";
        public const string UI_Third = "UI_Third";
        public const string UI_Fourth = "UI_Fourth";
        public const string UI_Alert = "UI_Alert";
    }

    public class HttpInterface
    {
        /// <summary>
        /// These are relative request paths with no host part; PictureSubmit is the only one
        /// without the .do suffix.
        /// </summary>
        public const string Login = "customer/login.do";
        public const string Register = "customer/registration.do";
        public const string OrderList = "order/orderList.do";
        public const string BillList = "bill/list.do";
        public const string PictureSubmit = "servlet/picSubmit";
        public const string GetStagingRate = "order/getStagingRate.do";
        public const string OrderCancellation = "order/orderCancellation.do";
        public const string OrderStage = "order/orderStage.do";
        public const string PayMent = "bill/payment.do";
        public const string UserAuthinfo = "creditModel/userAuthinfo.do";
        public const string Score = "customer/score.do";
        public const string ReturnGood = "order/returnGood.do";
        public const string SMSVerfiy = "customer/handleVerifCode.do";
        public const string ChangePassword = "customer/changeInfo.do";
        public const string RetrievePassword = "customer/retrievePassword.do";
        public const string ApplyAgent = "customer/applyAgent.do";
        public const string Version = "version/getVersion.do";
		public const string Remit = "bill/externalPayment.do";
    }

    public class OrderStatus
    {
        /// <summary>
        /// These values index OrderText, so codes 7 and 8 have no constant and map to empty
        /// strings.
        /// </summary>
        public const int ALREADY_CANCEL = 0;
        public const int WAIT_STAGE = 1;
        public const int ALREADY_STAGE = 2;
        public const int RETURNING = 3;
        public const int ALREADY_RETURN = 4;
        public const int RETURNING_MONEY = 5;
        public const int ALREADY_RETURN_MONEY = 6;
        public const int ALREADY_PAY_OFF = 9;
    }

    /// <summary>
    /// Indexed directly by an OrderStatus code: ALREADY_PAY_OFF is 9, so the empty entries at 7 and
    /// 8 keep it at the last of the ten positions.
    /// </summary>
    public static readonly string[] OrderText = new string[] { "已取消", "待分期", "已分期", "退货中", "已退货", "退款中", "已退款", string.Empty, string.Empty, "已还清" };
    /// <summary>
    /// Indexed by a BillStatus code, from NEW (0) to Remit (6), with one text per code.
    /// </summary>
    public static readonly string[] BillText = new string[] { "新建", "待还款", "已还款", "已逾期", "已退货", "已退款", "已汇款" };

    public class BillStatus
    {
		public const int NEW = 0;
		public const int WAIT_PAY = 1;
		public const int ALREATY_PAY = 2;
		public const int OUT_OF_DATA = 3;
		public const int ALREADY_RETURN = 4;
		public const int Total_Refunded = 5;
        public const int Remit = 6;
    }

    public class AuthInfo
    {
        /// <summary>
        /// These IDs are strings and must be compared as text; the two-digit IDs are the picture
        /// items named after a base item.
        /// </summary>
        public const string AUTH_USERID = "1";
        public const string AUTH_EMAIL = "2";
        public const string AUTH_JOB = "3";
        public const string AUTH_DRIVER = "4";
        public const string AUTH_MARRY = "5";
        public const string AUTH_BLUECARD = "6";
        public const string AUTH_XUEXING = "7";
        public const string AUTH_XINA = "8";
        public const string AUTH_TAOBAO = "9";
        public const string AUTH_WEIXIN = "10";
        public const string AUTH_USERID_PIC_F = "41";
        public const string AUTH_USERID_PIC_B = "42";
        public const string AUTH_USERID_PIC_H = "43";
        public const string AUTH_MARRY_PIC = "71";
        public const string AUTH_JOB_PIC1 = "81";
        public const string AUTH_JOB_PIC2 = "82";
        public const string AUTH_JOB_PIC3 = "83";
        public const string AUTH_JOB_PIC4 = "84";
        public const string AUTH_JOB_PIC5 = "85";
        public const string AUTH_JOB_PIC6 = "86";
        public const string AUTH_DRIVER_PIC = "91";

        // 是否需要验证
        public const int NEED_VERFIY = 1;

        // 认证状态
        public const int STATUS_CHECKING = 0;
        /// <summary>
        /// NEED_VERFIY shares the value 1 with STATUS_CHECKED, so only the field being read tells
        /// the two meanings apart.
        /// </summary>
        public const int STATUS_CHECKED = 1;
        public const int STATUS_NOT_CHECKED = 2;
    }


    public class Limit
    {
        /// <summary>
        /// Minimum password length in characters.
        /// </summary>
        public const int MinPassWord  = 6;
    }

    public class UserType
    {
        /// <summary>
        /// Only codes 1 and 2 are defined; there is no 0.
        /// </summary>
        public const int MEMBER = 1;
        public const int MANAGER = 2;
    }
}
