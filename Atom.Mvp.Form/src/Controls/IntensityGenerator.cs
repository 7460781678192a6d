/*
 * Turns a sequence of indices into two-digit hex intensity strings. Index 0 gives "FF", and each
 * nonzero multiple of 7 moves to the next value of a tree that halves the 0 to 256 range level by
 * level. Every other index repeats the last value. IntensityValue nodes build their children
 * lazily, and IntensityValueWalker steps through them in the order 128, 64, 192, 32, 96, 160, 224,
 * 16, and so on.
 */
using System;

namespace Atom.Mvp.Form.Controls
{
    public class IntensityGenerator
    {
        private IntensityValueWalker walker;
        private int hexIntensity;

        public IntensityGenerator()
        {
        }

        public string NextIntensity(int index)
        {
            if (index == 0)
            {
                hexIntensity = 255;
            }
            else if (index % 7 == 0)
            {
                // The first multiple of 7 creates the walker at 128, giving "80". The next one
                // moves to 64, giving "40". On a new instance, a nonzero index that is not a
                // multiple of 7 returns "00", because hexIntensity starts at 0.
                if (walker == null)
                {
                    walker = new IntensityValueWalker();
                }
                else
                {
                    walker.MoveNext();
                }
                hexIntensity = walker.Current.Value;
            }
            string result = hexIntensity.ToString("X");
            // "X" formatting gives one digit below 16, so it is padded. For example, 8 gives "8",
            // which becomes "08".
            if (result.Length == 1)
            {
                result = "0" + result;
            }
            return result;
        }

        public void Reset()
        {
            hexIntensity = 255;
            // Clearing the walker makes the next multiple of 7 start again at 128.
            walker = null;
        }
    }

    public class IntensityValue
    {
        private IntensityValue childA;
        private IntensityValue childB;
        private int level;
        private int value;
        private IntensityValue parent;

        public IntensityValue(IntensityValue parent, int value, int level)
        {
            // Level 1 is the root, and each level halves the child offset. Children of a level-7
            // node would be level 8, so creating them throws.
            if (level > 7) throw new Exception("Level out of bounds");
            this.Value = value;
            this.Parent = parent;
            this.Level = level;
        }

        public int Level
        {
            get => level;
            set => level = value;
        }

        public int Value
        {
            get => value;
            set => this.value = value;
        }

        public IntensityValue Parent
        {
            get => parent;
            set => parent = value;
        }

        public IntensityValue ChildA
        {
            // ChildA lies 2^(7 - Level) below this node and ChildB the same distance above. For
            // example, the level-1 root at 128 has children 64 and 192, and 64 has children 32 and
            // 96.
            get => childA ?? (childA = new IntensityValue(this, Value - (1 << (7 - Level)), Level + 1));
        }

        public IntensityValue ChildB
        {
            get => childB ?? (childB = new IntensityValue(this, Value + (1 << (7 - Level)), Level + 1));
        }
    }

    public class IntensityValueWalker
    {
        private IntensityValue current;

        public IntensityValueWalker()
        {
            Current = new IntensityValue(null, 128, 1);
        }

        public IntensityValue Current
        {
            get => current;
            set => current = value;
        }

        public void MoveNext()
        {
            if (Current.Parent == null)
            {
                Current = Current.ChildA;
            }
            else
            {
                // A ChildA moves to its sibling ChildB, one step to the right on the same level.
                if (Current.Parent.ChildA == Current)
                {
                    Current = Current.Parent.ChildB;
                }
                else
                {
                    // From a ChildB, climb while the node is a ChildB, then descend ChildA once
                    // per level climbed. From 96 the walk climbs to 64, moves to 192 and descends
                    // to 160. From 224 it climbs to the root, where up becomes 3, and descends
                    // three times to 16, the leftmost node of the next level.
                    int up = 1;
                    // Move up in the tree while we are a ChildB until we find an all A path
                    Current = Current.Parent;
                    while (Current.Parent != null && (Current == Current.Parent.ChildB))
                    {
                        Current = Current.Parent;
                        up++;
                    }

                    if (Current.Parent != null)
                    {
                        Current = Current.Parent.ChildB;
                    }
                    else
                    {
                        up++;
                    }
                    for (int i = 0; i < up; i++)
                    {
                        Current = Current.ChildA;
                    }
                }
            }
        }
    }
}
