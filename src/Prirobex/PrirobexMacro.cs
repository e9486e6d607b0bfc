namespace Prirobex;

public enum BackgroundKind
{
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
    Default,
    White,
    Black,
    CallerCapture,
    CallerCaptureBlur,
    Max
}

public enum FooterFixedKind
{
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
