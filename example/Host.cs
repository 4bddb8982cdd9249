// The host's part of the engine: it builds the scene, runs the frames, turns typed commands into the
// user's clicks and keys, and prints what is on screen.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class Host
{
    public float frameTime = 1f / 30f;
    GameObject pointed;

    // FOLDER [--site URL1080 URL4K] [--api URL]
    public Host(string[] args)
    {
        int site = Array.IndexOf(args, "--site");
        int api = Array.IndexOf(args, "--api");
        Scene.Build(args.Length > 0 ? args[0] : "", site < 0 ? null : args[site + 1], site < 0 ? null : args[site + 2], api < 0 ? null : args[api + 1]);
    }

    public static void Main(string[] args)
    {
        Host host = new Host(args);
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputEnded = true;
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double waitUntil = 0;
        double lastFrame = 0;
        while (true)
        {
            if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryDequeue(out string command))
            {
                string[] words = command.Trim().Split(' ');
                if (words[0] == "quit")
                {
                    return;
                }
                if (words[0] == "wait")
                {
                    waitUntil = clock.Elapsed.TotalSeconds + double.Parse(words[1], CultureInfo.InvariantCulture);
                    continue;
                }
                try
                {
                    Console.Write(host.Execute(command));
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
                }
            }
            else if (inputEnded && lines.IsEmpty && clock.Elapsed.TotalSeconds >= waitUntil)
            {
                return;
            }
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.RunFrame((float)(now - lastFrame));
            lastFrame = now;
            Thread.Sleep(Math.Max(0, (int)((lastFrame + host.frameTime - clock.Elapsed.TotalSeconds) * 1000)));
        }
    }

    public void Frame()
    {
        EngineLoop.RunFrame(frameTime);
    }

    // Runs frames until the condition holds; false when it has not within the time given.
    public bool RunUntil(Func<bool> condition, double seconds = 30)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            Frame();
            Thread.Sleep(1);
        }
        return true;
    }

    // NAME is the first active object of that name, else the first inactive one outside the prefabs;
    // NAME#K the K-th active one.
    public GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        GameObject[] named = EngineLoop.objects.Where(o => o.name == parts[0] && RootOf(o).name != "Prefabs").ToArray();
        GameObject[] active = named.Where(o => o.activeInHierarchy).ToArray();
        if (parts.Length > 1)
        {
            int index = int.Parse(parts[1]) - 1;
            return index < active.Length ? active[index] : null;
        }
        return active.FirstOrDefault() ?? named.FirstOrDefault();
    }

    static GameObject RootOf(GameObject gameObject)
    {
        while (!(gameObject.transform.parent is null))
        {
            gameObject = gameObject.transform.parent.gameObject;
        }
        return gameObject;
    }

    public string Execute(string line)
    {
        string[] words = line.Trim().Split(' ');
        string command = words[0];
        if (command == "")
        {
            return "";
        }
        if (command == "show")
        {
            return Show();
        }
        if (command == "wait")
        {
            float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
            for (float passed = 0; passed < seconds - frameTime / 2; passed += frameTime)
            {
                Frame();
            }
            return "";
        }
        if (command == "key")
        {
            Input.axes[words[1]] = 1f;
            Frame();
            Input.axes[words[1]] = 0f;
            return "";
        }
        if (command == "mouse")
        {
            Input.mousePosition = new UnityEngine.Vector3(Number(words[1]), Number(words[2]), 0);
            return "";
        }
        if (!new[] { "inspect", "click", "type", "slide", "point", "scroll", "drag" }.Contains(command))
        {
            return "unknown command " + command + "\n";
        }
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        if (target == null)
        {
            return "no object " + (words.Length > 1 ? words[1] : "named") + "\n";
        }
        string rest = string.Join(" ", words.Skip(2));
        PointerEventData data = new PointerEventData();
        data.pointerDrag = target;
        switch (command)
        {
            case "inspect":
                return Inspect(target);
            case "click":
                Pointer(target, EventTriggerType.PointerDown, data);
                Pointer(target, EventTriggerType.PointerUp, data);
                Button button = target.GetComponent<Button>();
                if (button != null && button.interactable)
                {
                    button.onClick.Invoke();
                }
                break;
            case "type":
                TMP_InputField inputField = target.GetComponent<TMP_InputField>();
                inputField.text = rest;
                inputField.onEndEdit.Invoke(rest);
                break;
            case "slide":
                Pointer(target, EventTriggerType.PointerDown, data);
                target.GetComponent<Slider>().value = Number(words[2]);
                Pointer(target, EventTriggerType.PointerUp, data);
                break;
            case "point":
                if (pointed)
                {
                    Pointer(pointed, EventTriggerType.PointerExit, data);
                }
                pointed = target;
                Pointer(target, EventTriggerType.PointerEnter, data);
                break;
            case "scroll":
                data.scrollDelta = new UnityEngine.Vector2(0, Number(words[2]));
                GameObject scrolled = Handler(target);
                if (scrolled.GetComponent<EventTrigger>() != null)
                {
                    scrolled.GetComponent<EventTrigger>().Execute(EventTriggerType.Scroll, data);
                }
                else
                {
                    scrolled.GetComponent<ScrollRect>().OnScroll(data);
                }
                break;
            case "drag":
                data.delta = new UnityEngine.Vector2(Number(words[2]), Number(words[3]));
                GameObject dragged = Handler(target);
                data.pointerDrag = dragged;
                if (dragged.GetComponent<EventTrigger>() != null)
                {
                    dragged.GetComponent<EventTrigger>().Execute(EventTriggerType.InitializePotentialDrag, data);
                }
                else
                {
                    dragged.GetComponent<ScrollRect>().OnInitializePotentialDrag(data);
                    dragged.GetComponent<ScrollRect>().OnBeginDrag(data);
                }
                data.pointerDrag?.GetComponent<ScrollRect>()?.OnDrag(data);
                break;
        }
        return "";
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void Pointer(GameObject target, EventTriggerType id, PointerEventData data)
    {
        target.GetComponent<EventTrigger>()?.Execute(id, data);
    }

    // The nearest object, self first, that takes scroll and drag events.
    static GameObject Handler(GameObject target)
    {
        GameObject current = target;
        while (current.GetComponent<EventTrigger>() == null && current.GetComponent<ScrollRect>() == null)
        {
            current = current.transform.parent.gameObject;
        }
        return current;
    }

    static string Inspect(GameObject target)
    {
        StringBuilder text = new StringBuilder();
        foreach (Component component in target.GetComponents<Component>())
        {
            text.AppendLine(component.GetType().Name);
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                text.AppendLine("  " + field.Name + " = " + Describe(field.GetValue(component)));
            }
        }
        return text.ToString();
    }

    static string Describe(object value)
    {
        if (value is UnityEngine.Object obj)
        {
            return obj ? obj.name : "null";
        }
        if (value is IList list)
        {
            return "[" + string.Join(", ", list.Cast<object>().Select(Describe)) + "]";
        }
        if (value != null && value.GetType().IsSerializable && value.GetType().IsClass && !(value is string))
        {
            return JsonUtility.ToJson(value);
        }
        return value == null ? "null" : value.ToString();
    }

    static string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in EngineLoop.roots)
        {
            ShowObject(root, 0, text);
        }
        text.AppendLine("window " + Screen.width + "x" + Screen.height + " " + Screen.fullScreenMode + ", cursor " + (Cursor.visible ? "shown" : "hidden"));
        VideoPlayer player = EngineLoop.objects.First(o => o.name == "Video").GetComponent<VideoPlayer>();
        text.AppendLine("player " + player.url + " " + (player.isPlaying ? "playing" : player.isPrepared ? "paused" : "not prepared")
            + " " + player.time.ToString("0.00", CultureInfo.InvariantCulture) + " / " + player.length.ToString("0.00", CultureInfo.InvariantCulture)
            + ", volume " + player.GetDirectAudioVolume(0).ToString(CultureInfo.InvariantCulture) + (player.GetDirectAudioMute(0) ? " muted" : ""));
        return text.ToString();
    }

    static void ShowObject(GameObject gameObject, int depth, StringBuilder text)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        text.Append(new string(' ', depth * 2) + gameObject.name);
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            switch (component)
            {
                case TextMeshProUGUI label:
                    text.Append(" \"" + label.text + "\"");
                    break;
                case TMP_InputField field:
                    text.Append(" [" + field.text + "]");
                    break;
                case Image image:
                    text.Append(" sprite=" + Describe(image.sprite));
                    break;
                case RawImage rawImage:
                    text.Append(" texture=" + Describe(rawImage.texture));
                    break;
                case Slider slider:
                    text.Append(" value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                    break;
                case Button button:
                    text.Append(button.interactable ? "" : " (not interactable)");
                    break;
                case ScrollRect scrollRect:
                    text.Append(" scroll=" + scrollRect.normalizedPosition);
                    break;
            }
        }
        text.AppendLine();
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            ShowObject(gameObject.transform.GetChild(i).gameObject, depth + 1, text);
        }
    }
}
