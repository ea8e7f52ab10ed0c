/// <summary>
/// Holds static game constants. LoagingType lists six cases, from None through Update.
/// OpenDlFlagDestinations is a readonly table of twelve rows and two columns that pairs each
/// "release_" flag name with the matching "done_dl_" flag name, four rows for each of three name
/// groups. The readonly modifier fixes only the array reference, so its elements can still be
/// assigned.
/// </summary>
public static class GeneralEnum {
	public enum LoagingType {
		None,
		Initial,
		Paid,
		Insentive,
		Restore,
		Update,
	}
	public static readonly string[,] OpenDlFlagDestinations ={
        {"release_kaji_story", "done_dl_kaji_story"},
        {"release_kaji_another_story_1", "done_dl_kaji_another_story_1"},
        {"release_kaji_another_story_2", "done_dl_kaji_another_story_2"},
        {"release_kaji_another_story_3", "done_dl_kaji_another_story_3"},

        {"release_kuryu_story", "done_dl_kuryu_story"},
        {"release_kuryu_another_story_1", "done_dl_kuryu_another_story_1"},
        {"release_kuryu_another_story_2", "done_dl_kuryu_another_story_2"},
        {"release_kuryu_another_story_3", "done_dl_kuryu_another_story_3"},

        {"release_kurosaki_story", "done_dl_kurosaki_story"},
        {"release_kurosaki_another_story_1", "done_dl_kurosaki_another_story_1"},
        {"release_kurosaki_another_story_2", "done_dl_kurosaki_another_story_2"},
        {"release_kurosaki_another_story_3", "done_dl_kurosaki_another_story_3"},
	};

}
