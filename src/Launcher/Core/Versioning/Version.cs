/*
 * A three-part Major.Minor.Patch version number that can be parsed from and printed as dotted
 * text, bumped in place, and compared. CompareTo is the single ordering rule: the relational
 * operators and IsOlderThan/IsNewerThan all route through it, while == and Equals compare the
 * three fields. Because the fields are public and mutable, bumping a version in place changes its
 * ordering, equality and hash code.
 */
using System;

namespace Launcher.Core.Versioning
{
    [Serializable]
    public class Version : IVersion, IComparable<IVersion>, IEquatable<IVersion>
    {
        public int Major;

        public int Minor;

        public int Patch;

        /// <summary>
        /// A null left side counts as smaller than any non-null version, so null &lt; v is true and
        /// null &lt; null is false.
        /// </summary>
        public static bool operator <(Version version1, Version version2)
        {
            if (ReferenceEquals(version1, null))
            {
                return !ReferenceEquals(version2, null);
            }

            return (version1.CompareTo(version2) < 0);
        }

        public static Version CreateFromString(string input)
        {
            Version version = new Version();
            version.UnsafeCreateFromString(input);

            return version;
        }

        /// <summary>
        /// Splits on '.' and parses the first three segments with int.Parse, so "2.10.4" gives 2,
        /// 10, 4 and any segments after the third are ignored; null or whitespace input throws
        /// ArgumentNullException.
        /// </summary>
        private void UnsafeCreateFromString(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }

            string[] split = input.Split(new[] { '.' });

            Major = int.Parse(split[0]);
            Minor = int.Parse(split[1]);
            Patch = int.Parse(split[2]);
        }

        /// <summary>
        /// Defined by swapping the operands of &lt;, so its null handling mirrors that operator.
        /// </summary>
        public static bool operator >(Version version1, Version version2)
        {
            return version2 < version1;
        }

        /// <summary>
        /// A null left side is at most anything, including another null.
        /// </summary>
        public static bool operator <=(Version version1, Version version2)
        {
            if (ReferenceEquals(version1, null))
            {
                return true;
            }

            return version1.CompareTo(version2) <= 0;
        }

        /// <summary>
        /// The default value is 0.1.0, not 0.0.0.
        /// </summary>
        public Version()
        {
            Major = 0;
            Minor = 1;
            Patch = 0;
        }

        /// <summary>
        /// Copies the fields only when given a Version; null or another IVersion type falls back to
        /// the 0.1.0 default.
        /// </summary>
        public Version(IVersion version)
        {
            Version other_as_version = version as Version;
            if (other_as_version != null)
            {
                Major = other_as_version.Major;
                Minor = other_as_version.Minor;
                Patch = other_as_version.Patch;
            }
            else
            {
                Major = 0;
                Minor = 1;
                Patch = 0;
            }
        }

        public Version(string input)
        {
            UnsafeCreateFromString(input);
        }

        /// <summary>
        /// Null checks come first so that Equals is only called on a non-null instance.
        /// </summary>
        public static bool operator ==(Version version1, Version version2)
        {
            if (ReferenceEquals(version2, null))
            {
                return ReferenceEquals(version1, null);
            }

            return ReferenceEquals(version2, version1) || version2.Equals(version1);
        }

        public static bool operator !=(Version version1, Version version2)
        {
            return !(version1 == version2);
        }

        public static bool operator >=(Version version1, Version version2)
        {
            return version2 <= version1;
        }

        public override bool Equals(object item)
        {
            // The cast yields null for other types, which the IVersion overload reports as
            // unequal.
            return Equals(item as Version);
        }

        public bool IsOlderThan(IVersion other)
        {
            return CompareTo(other) < 0;
        }

        public override int GetHashCode()
        {
            // Packs the low 4 bits of Major, low 8 of Minor and low 12 of Patch into one int;
            // 1.2.3 gives 0x102003. Equal versions always hash alike, though versions beyond those
            // bit ranges can collide.
            return 0 | (Major & 0x0F) << 20 | (Minor & 0xFF) << 12 | Patch & 0xFFF;
        }

        public bool IsNewerThan(IVersion other)
        {
            return (CompareTo(other) > 0);
        }

        public Version(int major, int minor, int patch)
        {
            if (major < 0)
            {
                throw new ArgumentOutOfRangeException("major");
            }

            if (minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor");
            }

            if (patch < 0)
            {
                throw new ArgumentOutOfRangeException("patch");
            }

            Major = major;
            Minor = minor;
            Patch = patch;
        }

        /// <summary>
        /// Compares Major, then Minor, then Patch, returning -1, 0 or 1; 1.2.3 against 1.3.0 has
        /// equal Majors and 2 &lt;= 3, so it returns -1. A null or non-Version argument returns 1.
        /// </summary>
        public int CompareTo(IVersion other)
        {
            Version other_as_version = other as Version;
            if (!ReferenceEquals(other_as_version, this))
            {
                if (!ReferenceEquals(other_as_version, null))
                {
                    if (Major == other_as_version.Major)
                    {
                        if (Minor == other_as_version.Minor)
                        {
                            if (Patch == other_as_version.Patch)
                            {
                                return 0;
                            }

                            if (Patch <= other_as_version.Patch)
                            {
                                return -1;
                            }

                            return 1;
                        }

                        if (Minor <= other_as_version.Minor)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    if (Major <= other_as_version.Major)
                    {
                        return -1;
                    }

                    return 1;
                }

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Resetting Patch makes 1.4.7 become 1.5.0.
        /// </summary>
        public void IncreaseMinor()
        {
            Minor++;
            Patch = 0;
        }

        /// <summary>
        /// Resets both lower parts, so 1.4.7 becomes 2.0.0.
        /// </summary>
        public void IncreaseMajor()
        {
            Major++;
            Minor = 0;
            Patch = 0;
        }

        public bool Equals(IVersion other)
        {
            Version other_as_version = other as Version;
            return ReferenceEquals(other_as_version, this) || (!ReferenceEquals(other_as_version, null) && Major == other_as_version.Major && Minor == other_as_version.Minor && Patch == other_as_version.Patch);
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor, Patch);
        }

        /// <summary>
        /// Leaves Major and Minor unchanged.
        /// </summary>
        public void IncreasePatch()
        {
            Patch++;
        }
    }
}
