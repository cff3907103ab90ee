public enum StatModifyType {
	None,
	Ratio,
	Add,
	Overwrite,
}
