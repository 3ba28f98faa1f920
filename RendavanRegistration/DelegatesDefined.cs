/*
 * Declares the value sets and callback signatures that the registration code uses to pass
 * registration data, coupon, download, connectivity and privacy-statement notifications between
 * its parts.
 */
using System;

namespace RendavanRegistration
{
    #region Registration Specific delegates and enums.

    /// <summary>
    /// The values are fixed explicitly; SelectOne is 0, which is also the default of an unset field
    /// of this type, so a zero value reads as no choice made yet.
    /// </summary>
    public enum ProductUseValues
    {
        SelectOne = 0,
        Personal = 1,
        Business = 2,
        USGovernment = 3
    };

    /// <summary>
    /// These are numbered differently from ProductUseValues: Personal is 0 here but 1 there, so
    /// converting between the two by integer value does not keep the meaning.
    /// </summary>
    public enum RegistrationUses
    {
        Personal = 0,
        Business = 1
    };

    #endregion

    #region Registration related Delegates

    public delegate void RegisterDataDelegate(RegistrationData regData);
    public delegate void NeverRegisterDelegate();
    public delegate void PrintCouponInfoDelegate();
    public delegate void ProductUseSelectionDelegate(bool isValid);
    public delegate void RegistrationAbortedDelegate(RegistrationEventArgs args);
    /// <summary>
    /// WebRegistrationEngine.RegistrationCompleted has this signature, and that engine invokes it
    /// on its worker thread.
    /// </summary>
    public delegate void RegistrationCompletedDelegate(RegistrationEventArgs args);

    #endregion

    #region Post Registration Delegates

    public delegate void DownloadECouponDelegate();

    #endregion

    #region Shortcut Creation Delegates

    public delegate void SaveRegistrationDataDelegate(RegistrationData regData);

    public delegate void SaveCouponInfoDelegate();

    public delegate void CancelRegisteringDeleagate();

    #endregion

    #region Http File Download Delegates

    public delegate void HttpFileDownloadCompltedDelegate(HttpDownloadCompleteEventArgs args);

    public delegate void InternetConnectionDelegate(InternetAvailableEventArgs args);

    #endregion

    #region Privacy Statement Specific Delegate definitions

    public delegate void LaunchPrivacyStatementDelegate();
    public delegate void PrivacyStatementReguestDelegate();

    #endregion
}
