namespace Prirobex;

public enum BackgroundKind
{
    /// <summary>
    /// PageInitializer's value before a kind is chosen.
    /// </summary>
    NOT_SET = -1,
    Normal,
    ApplicationCapture,
    ApplicationCaptureBlur,
    /// <summary>
    /// Max serves as the count sentinel, not a real kind.
    /// </summary>
    Max
}

public enum BootDisplayKind
{
    /// <summary>
    /// PageInitializer's value before a kind is chosen.
    /// </summary>
    NOT_SET = -1,
    Default,
    White,
    Black,
    CallerCapture,
    CallerCaptureBlur,
    Max
}

public enum FooterFixedKind
{
    /// <summary>
    /// PageInitializer's value before a kind is chosen.
    /// </summary>
    NOT_SET = -1,
    Auto,
    Shown,
    Max
}

/// <summary>
/// Values are explicit in places; 11 to 13 and 15 to 19 are unassigned, so keep existing numbers
/// when adding members.
/// </summary>
public enum ExitReason
{
    EndButtonPressed,
    BackButtonPressed,
    ExitMessage,
    CallbackUrlReached = 3,
    LastWindowDeleted,
    LocalNetworkDisconnectionDenied,
    MediaPlayerClosed,
    CausedByWebPage,
    UserSelectionCanceled,
    NetworkConnectionFailed,
    SystemUpdateRequired,
    CallerDataCorrupted = 14,
    Unexpected = 20
}
