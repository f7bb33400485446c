/*
 * Tests for how server errors reach the player, for archive unzipping and for long presses inside
 * scrolling lists. The error tests point GAME_SERVER at a loopback HttpListener that answers every
 * request with the status held in the status field, or leaves it unanswered. They then check that
 * the Retry popup shows the matching message and opens, and that its button sends the last post
 * again to the real server once GAME_SERVER is restored. The unzip test steps a coroutine frame by
 * frame. The long-press tests hold a button with synthetic pointer events, both alone and across
 * drags of its scroll list.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 28-30: server errors and retry, unzipping an archive, long-press buttons in scroll lists.
public class ErrorTests : GameTest
{
    static User_DATA User => Asset<User_DATA>();
    /// <summary>
    /// The listener task reads this field, and each test sets it before a post; 0 means the request
    /// is left unanswered.
    /// </summary>
    int status;


    // A scene with its SelectPost, the Retry popup, a player registered through TitleController and
    // the serial code screen; the Retry button calls SelectPost.retry.
    static serial_code_Post Serial(out Popups retry)
    {
        // Creates SelectPost directly, so the test can wire it to its own title screen and its own
        // serial code screen.
        var sp = new GameObject("SelectPost").AddComponent<SelectPost>();
        retry = Popup("Retry");
        sp._TitleController = Make<TitleController>();
        Activate();
        RunUntil(() => User.user_id != "", "log-in");
        var s = sp._serial_code_Post = Make<serial_code_Post>();
        s._serial_code_confirme = Popup("confirm");
        Activate();
        // Hooks the Retry button to SelectPost.retry, which sends the last post again.
        Bg(retry, "Retry").GetComponent<Button>().onClick.AddListener(sp.retry);
        // A code is set here, so post_make actually sends a request.
        s._serial_code.text = "WELCOME2016";
        return s;
    }

    // A server of its own on a free loopback port, put behind GAME_SERVER: it answers with `status`
    // (0: never answers).
    HttpListener Own()
    {
        string url = FreeUrl();
        var l = new HttpListener();
        l.Prefixes.Add(url + "/");
        l.Start();
        Task.Run(async () =>
        {
            while (l.IsListening)
            {
                var c = await l.GetContextAsync();
                // Skips the request without closing it, so the client waits until its own timeout.
                if (status == 0) continue;
                // Answers with an empty body and only the chosen status code.
                c.Response.StatusCode = status;
                c.Response.Close();
            }
        });
        // Callers keep the previous value and put it back once the listener is disposed.
        Environment.SetEnvironmentVariable("GAME_SERVER", url);
        return l;
    }

    [Fact]
    public void Job28_maintenance_opens_Retry_and_its_button_sends_the_serial_code_again()
    {
        var s = Serial(out var retry);
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        using (Own())
        {
            status = 503;
            s.post_make();
            RunUntil(() => Message(retry) == "サーバーメンテナンス中です。", "maintenance message");
        }
        // Restores the real server, so the retry below succeeds.
        Environment.SetEnvironmentVariable("GAME_SERVER", server);
        Host.RunSeconds(0.2f);
        Assert.Equal(Vector3.one, retry.transform.localScale);
        // The serial code message stays empty, so the failed post showed nothing on the serial
        // screen.
        Assert.Equal("", s.serial_code_message.text);

        Bg(retry, "Retry").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => s.serial_code_message.text != "", "serial reply");
        Assert.Equal("オトダマ×20をプレゼントボックスに送りました。", s.serial_code_message.text);
        Assert.False(s.nowLoading.activeSelf);
    }

    [Fact]
    public void Post_time_out_600_601_an_empty_reply_and_result_not_0_each_open_Retry_with_their_message()
    {
        var s = Serial(out var retry);
        var post = Object.FindObjectOfType<Postrequests>();
        // Sets the private timeout to 1 s, so the unanswered case times out quickly.
        typeof(Postrequests).GetField("timeOut", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(post, 1f);
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        using (Own())
            foreach (var (code, text) in new[] { (0, "通信がタイムアウトしました。"), (601, "更新データがあります。タイトルへ移動します。"), (200, "通信エラーが発生しました。"), (600, "アプリの更新があります。ストアへ移動します。") })
            {
                status = code;
                // Shrinks the popup first, so reaching full scale again shows it was opened again
                // for this case.
                retry.transform.localScale = Vector3.zero;
                s.post_make();
                RunUntil(() => Message(retry) == text, text);
                Host.RunSeconds(0.2f);
                Assert.Equal(Vector3.one, retry.transform.localScale);
                // Each case offers the Retry button except 600.
                Assert.True(Bg(retry, "Retry").activeSelf == (code != 600));
            }
        Environment.SetEnvironmentVariable("GAME_SERVER", server);
        // 600: the store button takes the place of return and Retry
        Assert.False(Bg(retry, "return").activeSelf);
        Bg(retry, "AppGoogleStore").GetComponent<Button>().onClick.Invoke();
        Assert.StartsWith("market://details?id=", Application.openedURLs.Single());

        // a reply whose result is not 0: the server's own message
        User.user_common_key = "wrong";
        retry.transform.localScale = Vector3.zero;
        s.post_make();
        RunUntil(() => Message(retry) == "ユーザー情報を確認できませんでした。", "refusal");
        Host.RunSeconds(0.2f);
        Assert.Equal(Vector3.one, retry.transform.localScale);
        Assert.Equal("", s.serial_code_message.text);
    }

    [Fact]
    public void parseResponseCode_reads_good_status_lines_and_gives_0_otherwise()
    {
        Assert.Equal(200, Postrequests.parseResponseCode("HTTP/1.1 200 OK"));
        Assert.Equal(503, Postrequests.parseResponseCode("HTTP/1.1 503 Service Unavailable"));
        // A status line counts only with a version, a code and a reason; without a reason, or with
        // the code out of place, it gives 0.
        Assert.Equal(0, Postrequests.parseResponseCode("HTTP/1.1 503"));
        Assert.Equal(0, Postrequests.parseResponseCode("HTTP/1.1 OK 503"));
        Assert.Equal(0, Postrequests.parseResponseCode(""));
        // no reply at all: no STATUS header
        var www = new WWW("file://" + Path.Combine(dataDir, "missing"));
        RunUntil(() => www.isDone, "read");
        Assert.NotNull(www.error);
        Assert.Equal(0, Postrequests.getResponseCode(www));
    }

    [Fact]
    public void Job29_UnZipFile_extracts_each_entry_once_a_step_and_skips_one_outside_the_folder()
    {
        string zip = Path.Combine(dataDir, "data.zip"), dir = Path.Combine(dataDir, "out");
        using (var a = ZipFile.Open(zip, ZipArchiveMode.Create))
            foreach (var n in new[] { "a.txt", "sub/b.txt", "../evil.txt" })
                using (var w = new StreamWriter(a.CreateEntry(n).Open())) w.Write(n);
        var u = new GameObject("Unzip").AddComponent<Unzip_Files>();

        // StartCoroutine runs the coroutine up to its first yield, so a.txt exists at once and
        // sub/b.txt only after the next frame.
        u.StartCoroutine(u.UnZipFile(zip, dir));
        Assert.True(File.Exists(Path.Combine(dir, "a.txt")));
        Assert.False(File.Exists(Path.Combine(dir, "sub", "b.txt")));
        Host.RunFrames(1);
        Assert.Equal("sub/b.txt", File.ReadAllText(Path.Combine(dir, "sub", "b.txt")));
        Host.RunFrames(3);
        Assert.Equal("a.txt", File.ReadAllText(Path.Combine(dir, "a.txt")));
        // The count searches all of dataDir, so an evil.txt written outside out would make it 3.
        Assert.Equal(2, Directory.GetFiles(dataDir, "*.txt", SearchOption.AllDirectories).Length);
    }

    static PointerEventData At(float x) { return new PointerEventData(null) { position = new Vector2(x, 0) }; }

    // Holds a list's button; holds it while the list is dragged; holds it across a drag that begins
    // and ends within one frame. Gives the long presses fired after each.
    static int[] Presses(ScrollRect list, IPointerDownHandler button, UnityEvent onLongPress)
    {
        int fired = 0;
        onLongPress.AddListener(() => fired++);
        Host.RunFrames(1);
        var seen = new int[3];
        button.OnPointerDown(At(0));
        Host.RunSeconds(1);
        seen[0] = fired;
        for (int i = 1; i < 3; i++)
        {
            button.OnPointerDown(At(0));
            Host.RunFrames(2);
            list.OnBeginDrag(At(0));
            list.OnDrag(At(-30));
            // Only on the first pass does the drag stay open for a second; on the second pass it
            // begins and ends within one frame.
            if (i == 1) Host.RunSeconds(1);
            list.OnEndDrag(At(-30));
            Host.RunSeconds(1);
            seen[i] = fired;
        }
        return seen;
    }

    [Fact]
    public void Job30_a_held_button_fires_and_a_drag_of_its_list_cancels_it()
    {
        var list = new GameObject("List").AddComponent<LongScrollRect>();
        list.content = (RectTransform)Obj("Content", list, typeof(RectTransform)).transform;
        var row = Add<LongPressButton>("Row", list.content);
        Assert.Equal(new[] { 1, 1, 1 }, Presses(list, row, row.onLongPress));

        var map = new GameObject("Map").AddComponent<FixedScrollRect>();
        map.content = (RectTransform)Obj("Content", map, typeof(RectTransform), typeof(InfiniteScroll)).transform;
        // The map is an infinite horizontal scroll of 3 pages, and the held icon sits on the
        // middle page.
        map.content.GetComponent<InfiniteScroll>().direction = InfiniteScroll.DIRECTION.Horizontal;
        for (int i = 0; i < 3; i++) Obj("Page" + i, map.content, typeof(RectTransform));
        var icon = Add<FixedLongPressButton>("Icon", map.content.GetChild(1));
        Assert.Equal(new[] { 1, 1, 1 }, Presses(map, icon, icon.onLongPress));
    }
}
