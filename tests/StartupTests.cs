// Start-up with the collection list, and the start-up failures with their dialogs.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StartupTests : AppTest
{
    [Fact]
    public void StartShowsTheListAndTheSecondStartUsesTheCache()
    {
        // With list: false the start does not wait for the list, so the test follows the loader
        // itself: first until its text moves past "%0", then until the loader is gone and a
        // collection view exists.
        Start(list: false);
        Until(() => Find("LoadingText") != null && Find("LoadingText").activeInHierarchy && TextOf("LoadingText") != "%0");
        Until(() => Find("LoaderView") == null && Object.FindObjectOfType<CollectionView>() != null);

        Assert.True(File.Exists(Path.Combine(Data, "config.json")));
        // The first start must request /applications/5.json with the configured token in the
        // api_token form field, and it must write config.json into the data folder.
        Assert.Equal(Config.API_TOKEN, FormSent("/applications/5.json").Fields["api_token"]);
        Assert.True(Active("Animals/PlayInactive"));
        Assert.True(Active("Toys/PlayInactive"));
        // Space is the paid collection, so it shows Buy and its price, while Dinosaurs shows
        // Update instead of a play button.
        Assert.True(Active("Space/Buy"));
        Assert.Equal("1.99$", TextOf("Space/Price"));
        Assert.True(Active("Dinosaurs/Update"));
        Assert.Equal("Animals", TextOf("Animals/Name"));
        var icons = Enumerable.Range(1, 4).Select(i => Path.Combine(Data, "collections", i.ToString(), "large_icon.jpg")).ToList();
        // The write times of the four large icons are recorded so that the second start can prove
        // it reused them rather than downloading them again.
        var written = icons.Select(File.GetLastWriteTimeUtc).ToList();
        Download("Animals");

        Clear();
        Start(list: false);
        int loaderHides = 0;
        // The handler counts log messages that read "Hide Loader"; a start from the cache must log
        // that message exactly once.
        Application.logMessageReceived += (message, stackTrace, type) => loaderHides += message == "Hide Loader" ? 1 : 0;
        Until(() => Find("LoaderView") == null && Object.FindObjectOfType<CollectionView>() != null);
        Assert.Equal(1, loaderHides);
        Assert.Equal(written, icons.Select(File.GetLastWriteTimeUtc).ToList());
        // Four collection views must exist, one for each icon recorded above.
        Assert.Equal(4, Engine.RootObjects().SelectMany(r => r.GetComponentsInChildren<CollectionView>()).Count());
    }

    [Fact]
    public void TechnicalWorksShowsServerUnavailable()
    {
        string serverData = Path.Combine(Data, "server");
        // The bundled server data under the test's base directory is copied into a private folder,
        // so one file can be overridden without changing the bundled copy.
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"), "*", SearchOption.AllDirectories))
        {
            string copy = serverData + file.Substring(Path.Combine(AppContext.BaseDirectory, "data").Length);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // A technical-works status of true must stop start-up at the server-unavailable dialog,
        // and config.json must never be written.
        File.WriteAllText(Path.Combine(serverData, "applications", "5", "technical_works.json"), "{\"status\": true}");
        Start(new HostOptions { ServerData = serverData }, list: false);
        Until(() => Active("ServerUnavailableView(Clone)") && Find("LoaderView") == null);
        Assert.False(File.Exists(Path.Combine(Data, "config.json")));
    }

    [Fact]
    public void AnEmptyCatalogueShowsAnEmptyList()
    {
        string serverData = Path.Combine(Data, "server");
        // Only two files are given: a catalogue with no collections and no effects, and a
        // technical-works status of false.
        Directory.CreateDirectory(Path.Combine(serverData, "applications", "5"));
        File.WriteAllText(Path.Combine(serverData, "applications", "5.json"), "{\"collections\": [], \"effects\": []}");
        File.WriteAllText(Path.Combine(serverData, "applications", "5", "technical_works.json"), "{\"status\": false}");
        Start(new HostOptions { ServerData = serverData }, list: false);
        Until(() => Find("LoaderView") == null);
        Do("click Settings");
        // Opening settings and going back must return to the list view even though the list holds
        // no collections.
        Do("click SettingsView/Back");
        Assert.True(Active("CollectionListView"));
    }

    [Fact]
    public void BadGatewayShowsServerUnavailable()
    {
        // A 502 answer from the host must lead to the same dialog as technical works, with the
        // loader hidden.
        Start(new HostOptions { Answer502 = true }, list: false);
        Until(() => Active("ServerUnavailableView(Clone)") && Find("LoaderView") == null);
    }

    [Fact]
    public void NoServerAndNoCacheShowsNoInternetWhoseOkQuits()
    {
        Start(new HostOptions { NoServer = true }, list: false);
        Until(() => Active("NoInternetView(Clone)"));
        // The OK button of the no-internet dialog asks the application to quit.
        Do("click NoInternetView(Clone)/OK");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void NoServerWithACacheShowsTheListFromIt()
    {
        // The first start fills the cache; after Clear, the second start runs with no server and
        // must build the list from that cache, Buy button included, without the no-internet
        // dialog.
        Start();
        Clear();
        Start(new HostOptions { NoServer = true });
        Assert.True(Active("Space/Buy"));
        Assert.False(Active("NoInternetView(Clone)"));
    }

    [Fact]
    public void FailedWriteReportsFalseAndAFullDiskRaisesNotEnoughDiskSpace()
    {
        Start();
        bool failed = false;
        var writer = new NetworkService();
        // /dev/null is a file, so no folder can be made there.
        writer.SendRequestOnDownloadData("https://content.example/applications/5.json", "/dev/null", "/x", ok => failed = !ok);
        Until(() => failed);

        bool full = false, result = true;
        // NotEnoughDiskSpace is the hook for a full disk and here it sets full; result starts as
        // true so that the later wait proves the completion callback still reported failure.
        var service = new NetworkService { NotEnoughDiskSpace = () => full = true };
        // /dev/full answers every write with "no space left on device".
        service.SendRequestOnDownloadData("https://content.example/applications/5.json", "/dev", "/full", ok => result = ok);
        Until(() => full);
        Until(() => !result);
    }
}
