/*
 * Drives a web view's lifetime through static Initialize and Finalize calls that return an int
 * status. OnInitialize calls Initialize, and both OnFinalize and Dispose call Finalize, so either
 * one can end the lifetime. Show calls Initialize again and counts a zero status as success.
 */
using System;

namespace Prirobex;

public class WebViewController : IDisposable
{
    public void Dispose()
    {
        ReleaseInitializer();
    }

    public void OnInitialize()
    {
        CreateInitializer();
    }

    public void OnFinalize()
    {
        ReleaseInitializer();
    }

    private bool ShowInternal()
    {
        return true;
    }

    private void ReleaseInitializer()
    {
        var _ = WebViewController.Finalize();
    }

    private void CreateInitializer()
    {
        var _ = WebViewController.Initialize();
    }

    public bool Show(object args)
    {
        // Treats only a zero status from Initialize as success, and the args parameter is never
        // read.
        return WebViewController.Initialize() == 0;
    }

    public int HideOfflinePage()
    {
        return 0;
    }

    public int HideWebPage()
    {
        return 0;
    }

    public static int Initialize()
    {
        return 0;
    }

    public static int Finalize()
    {
        return 0;
    }

    private int ShowOfflinePage(out int reason)
    {
        reason = 0;
        return -1;
    }

    private int ShowWebPage(out int reason)
    {
        reason = 0;
        return -1;
    }
}
