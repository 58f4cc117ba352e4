// Kind of a cover: named as the type of IBlindage.BType and of the Destroy argument.
public enum BlindageType {
}
