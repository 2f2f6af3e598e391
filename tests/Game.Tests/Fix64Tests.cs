using System;
using FixMath.NET;
using Xunit;

namespace Game.Tests
{
    public class Fix64Tests
    {
        [Fact]
        public void FifteenFramesMakeAboutOneSecond()
        {
            Fix64 t = Fix64.Zero;
            for (int i = 0; i < 15; i++) t += BattleDefine.FrameLen;
            Assert.True(t <= Fix64.One && Fix64.One - t < BattleDefine.FrameLen);
            // how BattleTimer turns a time into frames, and the lockstep frames per network frame
            Assert.Equal(15u, (uint)(Fix64.One / BattleDefine.FrameLen));
            Assert.Equal(3, BattleDefine.NetFrame);
        }

        [Fact]
        public void DivisionByIntIsExactFixedPoint()
        {
            Assert.Equal(2048, (BattleDefine.SkillCD / 4).RawValue);   // 2 s / 4 = 0.5 s
            Assert.Equal(-1, (int)(Fix64.FromRaw(-1) / 1));              // int cast floors
            Assert.Equal(Fix64.FromRaw(273 * 7 / 3), BattleDefine.FrameLen * 7 / 3);
        }

        [Fact]
        public void AnglesAsTheBattleComputesThem()
        {
            // BattleFunc: (Atan2(y, x) * Rad2Deg + 360) % 360, the facing of a move in degrees
            Func<int, int, Fix64> deg = (x, y) => (Fix64.Atan2((Fix64)y, (Fix64)x) * BattleDefine.Rad2Deg + 360) % 360;
            Assert.Equal(45, (int)(deg(1, 1) + Fix64.FromRaw(8)));
            Assert.Equal(180, (int)(deg(-3, 0) + Fix64.FromRaw(8)));
            Assert.Equal(270, (int)(deg(0, -2) + Fix64.FromRaw(8)));
            // PointParabolaBullet: Tan(angle * Deg2Rad)
            Fix64 tan45 = Fix64.Tan(45 * BattleDefine.Deg2Rad);
            Assert.True(Fix64.Abs(tan45 - Fix64.One) < Fix64.FromRaw(80), tan45.ToString());
            Assert.Equal((Fix64)5, Fix64.Sqrt((Fix64)25));
        }
    }
}
