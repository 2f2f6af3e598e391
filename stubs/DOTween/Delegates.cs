// Stand-in for DOTween (DG.Tweening): the callback delegate and the getter/setter delegates of DG.Tweening.Core.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
