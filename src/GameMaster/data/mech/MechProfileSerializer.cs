using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes a fixed-layout byte record. The receiver depends on every field keeping its position and
/// size, so fields can only be added or reordered on both ends together.
/// </summary>
public class MechProfileSerializer
{
    private const int NAME_MAX_CHARS = 32;

    /// <summary>
    /// Serializes a MechProfile instance to be sent in a TCP packet.
    /// Layout of the bytes follows (in chronological order)
    /// 1. name                 string      32 bytes
    /// 2. head                 int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 3. torso                int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 4. arms                 int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 5. legs                 int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 6. weapon_left          int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 7. weapon_right         int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 8. weapon_shoulder      int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 9. weapon_back          int         2 bytes
    ///         primary         ColorARGB   4 bytes
    ///         secondary       ColorARGB   4 bytes
    ///         tertiary        ColorARGB   4 bytes
    ///         accent          ColorARGB   4 bytes
    ///         glow            ColorARGB   4 bytes
    /// 10. weapon_internal_0   int         2 bytes
    /// 11. weapon_internal_1   int         2 bytes
    /// 12. weapon_internal_2   int         2 bytes
    /// 13. active_gesture      int         2 bytes
    /// 14. active_winpose      int         2 bytes
    /// 15. winposeYRotation    int         2 bytes
    /// </summary>
    public static byte[] Serialize(MechProfile mechProfile)
    {
        // A null profile yields null, not an empty array.
        if (mechProfile == null)
        {
            return null;
        }

        // With 4-byte colors the record is 32 + 4*22 + 4*22 + 3*2 + 3*2 = 220 bytes.
        List<byte> bytes = new List<byte>();
        SerializeName(mechProfile, ref bytes);
        SerializeBody(mechProfile, ref bytes);
        SerializeWeapon(mechProfile, ref bytes);
        SerializeMisc(mechProfile, ref bytes);

        return bytes.ToArray();
    }

    private static void SerializeName(MechProfile mechProfile, ref List<byte> bytes)
    {
        // Encode ASCII (ja mach nur kurze Fighter-Namen!)
        bytes.AddRange(Encoding.ASCII.GetBytes(mechProfile.name));
        // ASCII writes one byte per char, so the char count equals the bytes written. Characters
        // outside ASCII become '?'. Example: "Rex" writes 3 bytes followed by 29 zero bytes.
        int nameBuffer = NAME_MAX_CHARS - mechProfile.name.Length;

        // "Buffer" noch voll machen auf 32
        for (int i = 0; i < nameBuffer; i++)
        {
            bytes.Add(0);
        }
    }

    /// <summary>
    /// Head, torso, arms and legs are read without null checks and must all be set. Each part takes
    /// 22 bytes: 2 id bytes plus five 4-byte colors.
    /// </summary>
    private static void SerializeBody(MechProfile mechProfile, ref List<byte> bytes)
    {
        // ALle Farben sind 32bit ARGB-Farb-Codes

        // Head
        bytes.Add((byte)(mechProfile.body.head.id >> 8)); // High-Byte
        // Ids go out big-endian, high byte first. The byte casts keep only the low 16 bits, so
        // only ids from 0 to 65535 arrive unchanged.
        bytes.Add((byte)(mechProfile.body.head.id));      // Low-Byte
        bytes.AddRange(mechProfile.body.headColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.body.headColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.body.headColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.body.headColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.body.headColor.glow.ToByteArray());

        // Torso
        bytes.Add((byte)(mechProfile.body.torso.id >> 8)); // High-Byte
        bytes.Add((byte)(mechProfile.body.torso.id));      // Low-Byte
        bytes.AddRange(mechProfile.body.torsoColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.body.torsoColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.body.torsoColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.body.torsoColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.body.torsoColor.glow.ToByteArray());

        // Arms
        bytes.Add((byte)(mechProfile.body.arms.id >> 8)); // High-Byte
        bytes.Add((byte)(mechProfile.body.arms.id));      // Low-Byte
        bytes.AddRange(mechProfile.body.armsColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.body.armsColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.body.armsColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.body.armsColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.body.armsColor.glow.ToByteArray());

        // Legs
        bytes.Add((byte)(mechProfile.body.legs.id >> 8)); // High-Byte
        bytes.Add((byte)(mechProfile.body.legs.id));      // Low-Byte
        bytes.AddRange(mechProfile.body.legsColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.body.legsColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.body.legsColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.body.legsColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.body.legsColor.glow.ToByteArray());
    }

    /// <summary>
    /// Wire order is left, right, shoulder, back, then internals. This differs from the field order
    /// in MechProfileWeapon.
    /// </summary>
    private static void SerializeWeapon(MechProfile mechProfile, ref List<byte> bytes)
    {
        // Alle Farben sind 32bit ARGB-Farb-Codes
        // Left
        if (mechProfile.weapons.left != null)
        {
            bytes.Add((byte)(mechProfile.weapons.left.id >> 8)); // High-Byte
            bytes.Add((byte)(mechProfile.weapons.left.id));      // Low-Byte
        }
        else
        {
            // An empty slot is written as id 0 and its colors are still written, so every slot
            // keeps its 22 bytes.
            bytes.AddMany<byte>(0, 0);
        }
        bytes.AddRange(mechProfile.weapons.leftColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.leftColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.leftColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.leftColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.weapons.leftColor.glow.ToByteArray());

        // Right
        if (mechProfile.weapons.right != null)
        {
            bytes.Add((byte)(mechProfile.weapons.right.id >> 8)); // High-Byte
            bytes.Add((byte)(mechProfile.weapons.right.id));      // Low-Byte
        }
        else
        {
            bytes.AddMany<byte>(0, 0);
        }
        bytes.AddRange(mechProfile.weapons.rightColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.rightColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.rightColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.rightColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.weapons.rightColor.glow.ToByteArray());

        // Shoulder
        if (mechProfile.weapons.shoulder != null)
        {
            bytes.Add((byte)(mechProfile.weapons.shoulder.id >> 8)); // High-Byte
            bytes.Add((byte)(mechProfile.weapons.shoulder.id));      // Low-Byte
        }
        else
        {
            bytes.AddMany<byte>(0, 0);
        }
        bytes.AddRange(mechProfile.weapons.shoulderColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.shoulderColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.shoulderColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.shoulderColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.weapons.shoulderColor.glow.ToByteArray());

        // Back
        if (mechProfile.weapons.back != null)
        {
            bytes.Add((byte)(mechProfile.weapons.back.id >> 8)); // High-Byte
            bytes.Add((byte)(mechProfile.weapons.back.id));      // Low-Byte
        }
        else
        {
            bytes.AddMany<byte>(0, 0);
        }
        bytes.AddRange(mechProfile.weapons.backColor.primary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.backColor.secondary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.backColor.tertiary.ToByteArray());
        bytes.AddRange(mechProfile.weapons.backColor.accent.ToByteArray());
        bytes.AddRange(mechProfile.weapons.backColor.glow.ToByteArray());

        // Internal slots
        for (int i = 0; i < 3; i++)
        {
            // Exactly three internal slots of 2 bytes each are always written. Slots past the end
            // of the list are written as id 0.
            if (mechProfile.weapons.internals.IsValidIndex(i))
            {
                bytes.Add((byte) (mechProfile.weapons.internals[i].id >> 8)); // High-Byte
                bytes.Add((byte) (mechProfile.weapons.internals[i].id));      // Low-Byte
            }
            else
            {
                bytes.AddMany<byte>(0, 0);
            }
        }
    }

    private static void SerializeMisc(MechProfile mechProfile, ref List<byte> bytes)
    {
        // Gesture and win pose must be set. Their ids use the same big-endian 16-bit form.
        bytes.Add((byte)(mechProfile.activeGesture.id >> 8)); // High-Byte
        bytes.Add((byte)(mechProfile.activeGesture.id));      // Low-Byte
        bytes.Add((byte)(mechProfile.activeWinPose.id >> 8)); // High-Byte
        bytes.Add((byte)(mechProfile.activeWinPose.id));      // Low-Byte
        // The rotation is truncated toward zero to an int, then its low 16 bits are sent. Negative
        // angles arrive as their two's-complement low bytes.
        bytes.Add((byte)(((int)mechProfile.activeWinposeYRotation) >> 8)); // High-Byte
        bytes.Add((byte)(((int)mechProfile.activeWinposeYRotation)));      // Low-Byte
    }
}
