using System;
using System.IO;
using System.Linq;
using Android.Content;
using Microsoft.AspNetCore.Builder;
using StandIn;
using valreTo.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace caltaVo.Tests
{
    /// <summary>
    /// One phone for the test run: a fresh data folder, the content server started on a free
    /// loopback port, valreTo.Droid installed and started through its MainActivity as the
    /// launcher does, with the server handed over in the launching intent.
    /// </summary>
    public sealed class PhoneFixture : IDisposable
    {
        public PhoneFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "caltaVo-tests-" + Guid.NewGuid().ToString("N"));
            Phone.DataRoot = Path.Combine(Root, "phone");
            string serverFolder = Directory.CreateDirectory(Path.Combine(Root, "server")).FullName;
            string data = Path.Combine(serverFolder, "data.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), data);
            Server = global::Server.ContentServer.Start("http://127.0.0.1:0", data, serverFolder);
            ServerUrl = Server.Urls.First();
            Phone.Install(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), Path.Combine(AppContext.BaseDirectory, "Assets"));
            Activity = (MainActivity)Phone.Launch(typeof(MainActivity), new Intent(Intent.ActionMain).PutExtra(App.ServerExtra, ServerUrl));
        }

        public string Root { get; }

        public WebApplication Server { get; }

        public string ServerUrl { get; }

        public string AuthServerBase => ServerUrl + "/zalnolixAppUser";

        public MainActivity Activity { get; }

        public void Dispose()
        {
            ((IDisposable)Server).Dispose();
        }
    }

    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }
}
