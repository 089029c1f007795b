/*
 * Declares enumerations for payment records: address and payer standing, payment status and type,
 * pending and reversal reasons, and transaction kinds.
 */
namespace MeltaRo.WebUI
{
    /// <summary>
    /// Every enum here numbers its members from 1, so default(T) or an unset field holds 0, which
    /// matches no named member and can therefore mark a value that was never assigned.
    /// </summary>
    public enum AddressStatus
    {
        Confirmed = 1,
        Unconfirmed = 2
    }

    public enum PayerStatus
    {
        Verified = 1,
        Unverified = 2,
        Intl_Verified = 3
    }

    public enum PaymentStatus
    {
        Completed = 1,
        Pending = 2,
        Failed = 3,
        Denied = 4,
        Refunded = 5,
        Canceled = 6
    }

    public enum PaymentType
    {
        Echeck = 1,
        Instant = 2
    }

    public enum PendingReason
    {
        Echeck = 1,
        Multi_Currency = 2,
        Intl = 3,
        Verify = 4,
        Address = 5,
        Upgrade = 6,
        Unilateral = 7,
        Other = 8
    }

    public enum ReasonCode
    {
        Chargeback = 1,
        Guarantee = 2,
        Buyer_Complaint = 3,
        Other = 4
    }

    public enum TransactionType
    {
        Web_Accept = 1,
        Cart = 2,
        Send_Money = 3,
        Subscr_Signup = 4,
        Subscr_Payment = 5,
        Subscr_Cancel = 6,
        Subscr_Failed = 7,
        Subscr_Eot = 8,
        Subscr_Modify = 9,
        Reversal = 10
    }
}
