/*
 * The console example that plays Unity's part: it builds scene 0 (Splash) and runs its frames until
 * Splash loads scene 1, whose objects, tags and prefabs are described below a line an object, then
 * takes a player's commands from standard input, one a line (see Run).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns plain-text scene descriptions into live objects and drives them from typed commands. Start
/// registers one builder per scene with SceneManager, so the engine calls Build (and, for scene 1,
/// Wire) whenever that scene loads. Build reads each description line through Expand, Make, Tokens
/// and Apply, in that order, and Wire then fills the scripts' empty GameObject fields from the
/// Wiring table. Run splits each command and hands it to input, Call, Find or Dump, and Find
/// resolves every path they use.
/// </summary>
public static class Program
{
    // A line an object: "[-]path: tokens", where a leading '-' makes the object inactive, one {a,b}
    // group in the path makes one object for each name, and the tokens are #tag, @x,y,z for the
    // local position, *s for the local scale, layer=n, and Component or Component(field=value,...).
    private const string Scene0 = "splash: Splash";

    private const string Scene1 = @"
Main Camera: #MainCamera @0,0,-10 Camera(orthographicSize=10) FollowCar
gameLayer: #gameLayer GameControl
gameLayer/bg/{GridBg0,GridBg1}: SpriteRenderer
holdCar: #holdCar
holdLine: #holdLine HoldLine
holdText: #holdText
holdCoin: #holdCoin
holdEmoji: #holdEmoji
holdItem: #holdItem
holdCarEffect: #holdCarEffect
lineTemplate: #lineTemplate LineRenderer CarLine
Sound: Sound
homeLayer: #homeLayer HomeLayer
homeLayer/coin/num: Text
-homeLayer/helpLayer
homeLayer/{Main_Effect_01,logo,start,skin,upgrade,setting}
gameUiLayer: #gameUiLayer GameUiLayer Canvas
gameUiLayer/near/{n1s,n2s,n3s,Fire_Effect_01,Fire_Effect_02,Fire_Effect_03}
gameUiLayer/{coin,currentScore}/num: Text
gameUiLayer/taskTitle: Text
gameUiLayer/task: Slider
gameUiLayer/life/{l1,l1s,l2,l2s,l3,l3s}
gameUiLayer/{currentLevel,nextLevel}/l1: Image
gameUiLayer/{currentLevel,nextLevel}/l2: Image
gameUiLayer/{currentLevel,nextLevel}/l3: Image
gameUiLayer/{currentLevel,nextLevel}/l4: Image
-gameUiLayer/Slider: Slider
gameUiLayer/ani
-gameUiLayer/pauseLayer
gameUiLayer/{left,right}
-gameUiLayer/{revengeBox,Faster_Effect_01,Revenge_Effect_01}
reliveLayer: WaitReliveLayr
failLayer: FailLayer
failLayer/{bg,Lose_Effect_01,shop,upgrade}
successLayer: SuccessLayer
successLayer/{bg,Win_Effect_01,nextLevel,upgrade,shop}
upgradeLayer: UpgradeLayer
edgeLayer: #edgeLayer EdgeLayer
edgeLayer/edge
-prefabs
prefabs/car: #car *0.35 CarMove CircleCollider2D(radius=1.5)
prefabs/car/{car,shadow}: SpriteRenderer(sprite=car/car_01_01)
prefabs/police{1,2,3,4}: #police *0.35 layer=8 PoliceCar(policeCarType={}) SpriteRenderer CircleCollider2D(radius=1.5)
prefabs/police{1,2,3,4}/shadow: SpriteRenderer
prefabs/police{1,2,3,4}/{blue,red}
-prefabs/police{1,2,3,4}/revenge
prefabs/bomb: #bomb layer=9 ItemBomb SpriteRenderer CircleCollider2D
prefabs/shield: #shield layer=9 ItemShield SpriteRenderer CircleCollider2D
prefabs/magnet: #magnet layer=9 ItemMagnet SpriteRenderer CircleCollider2D
prefabs/itemScore: *0.2 TextMesh MeshRenderer ScoreItem
prefabs/itemCoin: layer=9 ItemCoin SpriteRenderer CircleCollider2D
prefabs/itemEmoji: ItemEmoji SpriteRenderer(sprite=emoji/emoH-1)
prefabs/{carTrail,carRevengeTrail,explosion,Magnet_Effect_01,Shield_Effect_01,Upgrade_Effect_01}
prefabs/{boostAni,boostAni2,revengeAni,left,right,home,restart}
prefabs/edgePoint/num: Image
prefabs/edgePoint/bg
prefabs/taskDialog/task: Text
prefabs/{failContentBg,successContentBg}/level/num: Text
prefabs/{failContentBg,successContentBg}/score/num: Text
prefabs/{failContentBg,successContentBg}/scoreHistory/num: Text
prefabs/waitContentBg/progress: Slider
prefabs/waitContentBg/progressTitle2: Text
prefabs/waitContentBg/{score,scoreHistory}/num: Text
prefabs/countdown: Countdown
prefabs/countdown/progress: Image
prefabs/upgradeContent: upgradeContent
prefabs/upgradeContent/bg/coin/num: Text
prefabs/upgradeContent/{car,boost,revenge}: Image
prefabs/upgradeContent/{car,boost,revenge}/levelbg/level2: Image
-prefabs/upgradeContent/{car,boost,revenge}/levelbg/level3: Image
prefabs/upgradeContent/{car,boost,revenge}/scoreUp/num: Text
prefabs/upgradeContent/{car,boost,revenge}/mask
prefabs/upgradeContent/{car,boost,revenge}/title: Text
prefabs/shopLayer: #shopLayer ShopLayer
prefabs/shopLayer/bg/coin/num: Text
prefabs/shopLayer/Scroll View: ShopContentNew
prefabs/shopItem: ShopCarItem Image
prefabs/shopItem/car: Image
prefabs/shopItem/{index,name,buff}: Text
-prefabs/shopItem/selectBtn
prefabs/shopItem/unlockBtn/{num,index}: Text
prefabs/shopItem/lock
-prefabs/shopItem/light
prefabs/settingLayer: SettingLayer
prefabs/settingLayer/bg/coin/num: Text
prefabs/settingLayer/content/{bgmc,audioc,vibratec}
prefabs/gameOverLayer: #gameOverLayer GameOverLayer
prefabs/gameOverLayer/{historyScore,coin,destroyCar,left,right,pts}/num: Text
prefabs/gameOverLayer/bottom/{car,boost,revenge,life}/level: Text
prefabs/gameOverLayer/bottom/{car,boost,revenge,life}/scoreUp/num: Text
prefabs/skinLayer: #skinLayer SkinLayer
prefabs/skinLayer/coin/num: Text
prefabs/skinLayer/Scroll View: PageView ShopContent
prefabs/skinLayer/wrapUnlock: #wrapUnlock
prefabs/skinLayer/wrapUnlock/{title,unlock}
prefabs/skinItem: Image
prefabs/skinItem/lock
";

    // Prefab fields: the same field name means the same object in every script.
    private const string Wiring = @"carPrefab=car policeCarPrefab=police1 policeCarPrefab2=police2 policeCarPrefab3=police3
policeCarPrefab4=police4 itemBombPrefab=bomb itemShieldPrefab=shield itemMagnetPrefab=magnet carTrailPrefab=carTrail
carRevengeTrailPrefab=carRevengeTrail bombPrefab=explosion magnetPrefab=Magnet_Effect_01 shieldPrefab=Shield_Effect_01
leftHandPrefab=left rightHandPrefab=right boostAniPrefab=boostAni boostAniPrefab2=boostAni2 revengeAniPrefab=revengeAni
itemScorePrefab=itemScore itemCoinPrefab=itemCoin itemEmojiPrefab=itemEmoji taskDialogPrefab=taskDialog
edgePointPrefab=edgePoint failPrefab=failContentBg successPrefab=successContentBg homePrefab=home restartPrefab=restart
waitPrefab=waitContentBg countdownPrefab=countdown effectPrefab=Upgrade_Effect_01 contentPrefab=upgradeContent
shopLayerPrefab=shopLayer settingLayerPrefab=settingLayer skinLayerPrefab=skinLayer shopCarPrefab=shopItem
shopcarPrefab=skinItem homeLayerPrefab=homeLayer gameUiLayerPrefab=gameUiLayer upgradeLayerPrefab=upgradeLayer
failLayerPrefab=failLayer successLayerPrefab=successLayer waitReliveLayerPrefab=reliveLayer";

    public static void Main()
    {
        // Sets the console to UTF-8 so that non-ASCII text in labels and messages prints as
        // written.
        Console.OutputEncoding = Encoding.UTF8;
        // Start runs before any input is read, so the first command already acts on scene 1; the
        // loop ends when standard input ends.
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    // Unity's start: scene 0, then its frames until Splash has loaded scene 1, and scene 1's first frame.
    public static void Start()
    {
        // Clearing first lets Start run again without duplicating builders, and each builder's
        // list position is its scene index: 0 then 1.
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(() => Build(Scene0));
        // Wire runs inside the same builder and after Build, because it looks up the prefab
        // objects that Build has just made; every reload of scene 1 rebuilds and rewires.
        SceneManager.scenes.Add(() => { Build(Scene1); Wire(); });
        // The project's layer collision matrix: police (8) and pick-ups (9) pass through each other.
        Physics2D.IgnoreLayerCollision(8, 9);
        // Pick-ups also ignore other pick-ups, so items never collide with each other.
        Physics2D.IgnoreLayerCollision(9, 9);
        // The limit of 600 frames stops the loop even if Splash never leaves scene 0, and the
        // frame after the loop then still runs.
        Engine.LoadScene(0);
        for (int i = 0; i < 600 && Engine.sceneIndex == 0; i++) Engine.Frame();
        // When the loop ends because scene 1 has loaded, this extra frame is scene 1's first.
        Engine.Frame();
    }

    public static void Run(string line)
    {
        // Splitting with RemoveEmptyEntries makes runs of spaces count as one, and rest holds
        // everything after the command word with its inner spaces kept.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            // Each case has a when guard, so a known command with the wrong argument count or an
            // unparsable number falls through to the unknown-command message.
            case "frames" when words.Length == 2 && int.TryParse(words[1], out int n):
                for (int i = 0; i < n; i++) Engine.Frame();
                break;
            case "touch" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
                // The pointer stays down at these coordinates across frames until a release
                // command arrives.
                Input.SetMouse(true, new Vector3(x, y, 0));
                break;
            case "release":
                Input.SetMouse(false);
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode down):
                Input.SetKey(down, true);
                break;
            case "keyup" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode up):
                Input.SetKey(up, false);
                break;
            case "call" when words.Length >= 3:
                // The last word is the method and everything before it is the path, so paths with
                // spaces still work; for example, "call prefabs/skinLayer/Scroll View M" gives the
                // path "prefabs/skinLayer/Scroll View" and the method "M".
                Call(rest.Substring(0, rest.Length - words[^1].Length).Trim(), words[^1]);
                break;
            case "open" when words.Length == 2:
                // Only objects under the prefabs root can be opened, and the copy is renamed to
                // the bare name so later commands can address it by that name.
                Transform prefab = Find("prefabs/" + words[1]);
                if (prefab == null) Console.WriteLine("no prefab " + words[1]);
                else UnityEngine.Object.Instantiate(prefab.gameObject).name = words[1];
                break;
            case "dump":
                Dump(rest);
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    // A path of names from a root, joined by '/'; a number picks a child by its index.
    public static Transform Find(string path)
    {
        string[] names = path.Split('/');
        // Several roots can share a name, and active ones are tried first. OrderBy is stable, so
        // among roots that are equally active, the earliest in rootObjects wins.
        GameObject root = Engine.rootObjects.Where(go => go.name == names[0]).OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
        Transform current = root?.transform;
        foreach (string name in names.Skip(1))
        {
            // A missing step anywhere along the path gives null instead of throwing.
            if (current == null) return null;
            // A numeric segment is always read as an index, so "gameUiLayer/0" is its first child.
            // An index out of range gives null, and a child whose name is a number cannot be
            // reached by name.
            current = int.TryParse(name, out int i) ? (i < current.childCount ? current.GetChild(i) : null) : current.Find(name);
        }
        return current;
    }

    private static void Call(string path, string method)
    {
        Transform target = Find(path);
        // Call writes a message for a path that finds nothing instead of failing.
        if (target == null) { Console.WriteLine("nothing at " + path); return; }
        foreach (Component c in target.gameObject.components())
        {
            // Type.EmptyTypes matches only overloads with no parameters, so methods that need
            // arguments cannot be called.
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            if (m == null) continue;
            Engine.Guard(c.GetType().Name + "." + method, () => m.Invoke(c, null));
            // Only the first component in the object's order that has the method is called, even
            // if others have it too.
            return;
        }
        Console.WriteLine("no " + method + " on " + path);
    }

    private static void Dump(string path)
    {
        // An empty path dumps every root; otherwise only the object at the path is dumped.
        IEnumerable<Transform> tops = path == "" ? Engine.rootObjects.Select(go => go.transform) : new[] { Find(path) };
        if (tops.Any(t => t == null)) { Console.WriteLine("nothing at " + path); return; }
        // Roots are labelled with their own names, while a typed path keeps that exact text as the
        // prefix of every line below it.
        foreach (Transform top in tops) Dump(top, path == "" ? top.gameObject.name : path);
    }

    private static void Dump(Transform t, string path)
    {
        // Returning before the recursion skips an inactive object together with all of its
        // children.
        if (!t.gameObject.activeInHierarchy) return;
        var line = new StringBuilder(path + " " + t.position);
        // Rotation and scale are printed only when they differ from the default; only the z angle
        // and the x scale are shown.
        if (t.rotation.eulerAngles.z != 0) line.Append($" rot={t.rotation.eulerAngles.z:0.#}");
        if (t.localScale.x != 1) line.Append($" scale={t.localScale.x:0.##}");
        foreach (Component c in t.gameObject.components())
        {
            switch (c)
            {
                case Text text: line.Append($" \"{text.text}\""); break;
                case TextMesh mesh: line.Append($" \"{mesh.text}\""); break;
                case Slider slider: line.Append($" value={slider.value:0.##}"); break;
                // Images and sprite renderers that have no sprite add nothing, because of the when
                // filters.
                case Image image when image.sprite != null: line.Append(" sprite=" + image.sprite.name); break;
                case SpriteRenderer sprite when sprite.sprite != null: line.Append(" sprite=" + sprite.sprite.name); break;
                case Camera camera: line.Append($" size={camera.orthographicSize:0.##}"); break;
                // Only lines that have points are shown. The start colour's alpha shows how far
                // CarLine's fade has gone, for example 0.5 when opacity has reached 127.5.
                case LineRenderer skid when skid.numPositions > 0: line.Append($" points={skid.numPositions} alpha={skid.startColor.a:0.##}"); break;
            }
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), path + "/" + t.GetChild(i).gameObject.name);
    }

    private static IEnumerable<Component> components(this GameObject go) => go.GetComponents<Component>();

    private static void Build(string description)
    {
        // Blank lines and surrounding whitespace are dropped, which is why the scene constants can
        // begin and end with a newline.
        foreach (string raw in description.Split('\n').Select(l => l.Trim()).Where(l => l != ""))
        {
            bool inactive = raw.StartsWith("-");
            // Only the first colon separates the path from the tokens; a line without a colon
            // makes bare objects with no tokens.
            string[] parts = raw.TrimStart('-').Split(':', 2);
            foreach ((string path, string choice) in Expand(parts[0]))
            {
                GameObject go = Make(path);
                // Every "{}" in a token is replaced by the current choice, so the police3 line
                // sets policeCarType=3.
                foreach (string token in Tokens(parts.Length > 1 ? parts[1] : "")) Apply(go, token.Replace("{}", choice));
                // Objects are deactivated only after all their tokens have been applied.
                if (inactive) go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the first brace group is split here, and recursion handles any later ones. Every result
    /// carries the first group's choice: "a{1,2}/b{x,y}" gives a1/bx and a1/by with "1", then a2/bx
    /// and a2/by with "2". A path with no group gives one pair whose choice is "".
    /// </summary>
    private static IEnumerable<(string, string)> Expand(string path)
    {
        int open = path.IndexOf('{'), close = path.IndexOf('}');
        if (open < 0) return new[] { (path, "") };
        return path.Substring(open + 1, close - open - 1).Split(',').SelectMany(choice =>
            Expand(path.Substring(0, open) + choice + path.Substring(close + 1)).Select(e => (e.Item1, choice)));
    }

    private static GameObject Make(string path)
    {
        string[] names = path.Split('/');
        // Unlike Find, the first root with the name is reused whatever its activity, and a missing
        // root is created.
        Transform current = Engine.rootObjects.FirstOrDefault(go => go.name == names[0])?.transform ?? new GameObject(names[0]).transform;
        foreach (string name in names.Skip(1))
        {
            // Reusing a child that already exists lets several lines add to one object, for
            // example l1 to l4 under currentLevel.
            Transform child = current.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(current, false);
            }
            current = child;
        }
        return current.gameObject;
    }

    private static IEnumerable<string> Tokens(string text)
    {
        var token = new StringBuilder();
        int depth = 0;
        // The extra space at the end flushes the last token.
        foreach (char ch in text + " ")
        {
            // Spaces split tokens only outside parentheses, so "CircleCollider2D(radius=1.5)"
            // stays one token, and repeated spaces yield no empty tokens.
            if (ch == ' ' && depth == 0)
            {
                if (token.Length > 0) yield return token.ToString();
                token.Clear();
                continue;
            }
            depth += ch == '(' ? 1 : ch == ')' ? -1 : 0;
            token.Append(ch);
        }
    }

    private static void Apply(GameObject go, string token)
    {
        if (token.StartsWith("#")) { go.tag = token.Substring(1); return; }
        if (token.StartsWith("@"))
        {
            // "@x,y" sets z to 0.
            float[] v = token.Substring(1).Split(',').Select(float.Parse).ToArray();
            go.transform.localPosition = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            return;
        }
        // "*s" scales x and y by s and keeps z at 1.
        if (token.StartsWith("*")) { float s = float.Parse(token.Substring(1)); go.transform.localScale = new Vector3(s, s, 1); return; }
        if (token.StartsWith("layer=")) { go.layer = int.Parse(token.Substring(6)); return; }
        string typeName = token.Split('(')[0];
        // Each assembly, the game's first and then the engine's, is searched under the bare name,
        // then with the UnityEngine prefix, then with the UnityEngine.UI prefix. A name found
        // nowhere throws and stops the build.
        Type type = new[] { typeof(GameControl).Assembly, typeof(Engine).Assembly }.Select(a => a.GetType(typeName) ?? a.GetType("UnityEngine." + typeName)
            ?? a.GetType("UnityEngine.UI." + typeName)).FirstOrDefault(t => t != null) ?? throw new ArgumentException("no component " + typeName);
        Component component = go.AddComponent(type);
        if (!token.Contains('(')) return;
        // Settings are split on commas and fields on '=', so a value can contain neither
        // character.
        foreach (string setting in token.Substring(typeName.Length + 1).TrimEnd(')').Split(','))
        {
            string[] kv = setting.Split('=');
            // GetField finds only public fields, and a name that is not one leaves field null, so
            // the next line throws.
            FieldInfo field = type.GetField(kv[0]);
            // Sprite fields load from Resources by path, for example car/car_01_01; other values
            // go through Convert.ChangeType with the current culture, so "1.5" becomes a float.
            object value = field.FieldType == typeof(Sprite) ? Resources.Load(kv[1], typeof(Sprite)) : Convert.ChangeType(kv[1], field.FieldType);
            field.SetValue(component, value);
        }
    }

    // Points each empty prefab field of the scene's scripts at the prefab (or scene object) of its name.
    private static void Wire()
    {
        // The map goes from field name to object name; a field name listed twice would make
        // ToDictionary throw.
        Dictionary<string, string> names = Wiring.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
        // ToList takes a snapshot before any field is set.
        foreach (Component c in Engine.All().SelectMany(go => go.components()).ToList())
        {
            // Only public GameObject fields that are still null are filled, so values set earlier
            // are kept, and fields missing from the map stay null.
            foreach (FieldInfo f in c.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && f.GetValue(c) == null))
            {
                // A prefab is tried first, then a scene path, so homeLayerPrefab resolves to the
                // scene's homeLayer root. A name found in neither place throws.
                if (names.TryGetValue(f.Name, out string name)) f.SetValue(c, (Find("prefabs/" + name) ?? Find(name)).gameObject);
            }
        }
    }
}
