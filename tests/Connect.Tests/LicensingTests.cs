/*
 * Checks the licensing and messaging layer from the outside. A refused licence must leave the
 * shared BaseServices slots empty and every sign-in and feature query negative. Global event names
 * and ids must convert both ways, an entitlement change must reach the subscription only when it
 * comes from another process id, and the message callback must claim only opendoc commands. These
 * tests touch static singletons, so they sit in the "BaseServices" collection, whose tests xUnit
 * does not run in parallel with one another.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Connect;
using Xunit;

namespace Connect.Tests
{
    [Collection("BaseServices")]
    public class LicensingTests
    {
        [Fact]
        public void RefusedLicenceRegistersNothingAndGrantsNothing()
        {
            IPMAppComponent ipm = IPMAppComponent.GetInstance();
            // InitializeIPM returns false here, and the asserts that follow expect that nothing
            // was put in BaseServices.
            Assert.False(ipm.InitializeIPM());
            Assert.Null(BaseServices.FeatureManager);
            Assert.Null(BaseServices.Subscription);
            Assert.False(ipm.IsSignedIn);
            Assert.False(ipm.SignIn(IntPtr.Zero));
            // With no feature manager registered, a feature id must answer false whether it is
            // asked as available or as a teaser.
            Assert.False(ipm.IsFeatureAvailable("01feb8a9-faf3-4a0f-a6fb-ea08d14dbaba"));
            Assert.False(ipm.IsFeatureUnavailableTeaser("261247ad-d923-5488-4e52-23994cbda855"));
            Assert.Equal("", ipm.SignInOutToolTip);
        }

        [Fact]
        public void GlobalEventNamesMapToIdsBothWays()
        {
            // The result is discarded, because only creating the broadcaster singleton matters
            // before the lookups.
            GlobalEventBroadcaster.GetInstance();
            Assert.Equal(GlobalEvents.Id.EntitlementStateChangeId, GlobalEvents.GetEventId(GlobalEvents.EntitlementStateChange));
            Assert.Equal(GlobalEvents.STIDeviceEvent, GlobalEvents.GetEventName(GlobalEvents.Id.STIDeviceEvent));
            // A name that is not registered maps to invalidId rather than throwing.
            Assert.Equal(GlobalEvents.Id.invalidId, GlobalEvents.GetEventId("GlobalEvents::Unknown"));
        }

        [Fact]
        public void EntitlementChangeIsDispatchedOnlyFromOtherProcesses()
        {
            RecordingSubscription subscription = new RecordingSubscription();
            // The recorder goes into the shared slot so that dispatch has somewhere to land, and
            // the finally block clears it so later tests start with no subscription.
            BaseServices.Subscription = subscription;
            try
            {
                GlobalEventBroadcaster broadcaster = GlobalEventBroadcaster.GetInstance();
                // The sender is this process's own id cast to a handle, and dispatch ignores it,
                // so Calls stays empty.
                broadcaster.DispatchEvent((IntPtr)Process.GetCurrentProcess().Id, GlobalEvents.Id.EntitlementStateChangeId);
                Assert.Equal("", subscription.Calls);
                // A zero sender counts as another process. The expected trace shows UpdateIpmState
                // first and then an IsSignedIn notification through NotifyPropertyChanged, in that
                // order.
                broadcaster.DispatchEvent(IntPtr.Zero, GlobalEvents.Id.EntitlementStateChangeId);
                Assert.Equal("UpdateIpmState;IsSignedIn;", subscription.Calls);
            }
            finally
            {
                BaseServices.Subscription = null;
            }
        }

        [Fact]
        public void MessageCentreHandlesOnlyOpendocCommands()
        {
            MessageCallback callback = new MessageCallback();
            // opendoc is reported as handled even for an unknown page, while any other command
            // name is left unhandled.
            Assert.True(callback.OnCommandInvoked("opendoc", "unknownpage", "1", IntPtr.Zero));
            Assert.False(callback.OnCommandInvoked("close", "signin", "1", IntPtr.Zero));
        }
    }

    /// <summary>
    /// Records the calls made on the subscription and raises its PropertyChanged.
    /// </summary>
    internal class RecordingSubscription : ISubscription
    {
        /// <summary>
        /// Each call appends its name and a semicolon, so a sequence of calls can be compared as
        /// one string, for example "UpdateIpmState;IsSignedIn;".
        /// </summary>
        public string Calls = "";
        public string SubLicenseId { get; set; }
        public Uri SignInUri { get; set; }
        public bool IsSigningIn { get; set; }
        public Providers.SignInEvent Navigated { get; set; }
        /// <summary>
        /// This always reports signed out, and SignIn and Signout likewise always return false.
        /// </summary>
        public bool IsSignedIn { get { return false; } }
        public event PropertyChangedEventHandler PropertyChanged;
        public bool SignIn(IntPtr hWndParent) { return false; }
        public bool Signout(IntPtr hWndParent) { return false; }
        public void ShowLearnMore(IntPtr hParent) { }
        public void ShowReminderScreen(IntPtr hParent) { }
        public void NotifySignInChanged() { }
        public void UpdateIpmState() { Calls += "UpdateIpmState;"; }
        /// <summary>
        /// The property name is recorded before the event is raised, so the log shows the
        /// notification even when no handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string info)
        {
            Calls += info + ";";
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}
