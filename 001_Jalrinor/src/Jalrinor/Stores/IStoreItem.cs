/*
 * Six interfaces, none with members, so implementing one only tags a type.
 */
namespace Jalrinor.Stores {
    public interface IBuy {
    }

    public interface IUse {
    }

    public interface IConsumable {
    }

    public interface INonconsumable {
    }

    public interface IImmediate {
    }

    public interface IContinuous {
    }
}
