/*
 * Start and end colors shared by both drift track renderers that CarMove creates.
 */
using UnityEngine;

public class Consts {

    public static Color lineStartColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1);
    public static Color lineEndColor = new Color(0.56470588f, 0.56470588f, 0.56470588f, 1);
}
