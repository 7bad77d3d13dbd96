using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests
{
	static Game new_game()
	{
		Game g = new Game();
		g.call("new_game_init", g.app);
		return g;
	}

	[Fact]
	public void start_sets_up_the_2d_layer_and_flushes_frames_into_it()
	{
		Game g = new Game();
		GameObject[] meshes = g.field<GameObject[]>("gobj2d_tbl");
		GameObject[] cams = g.field<GameObject[]>("gcam_tbl");
		Assert.Null(cams[0]);
		Assert.True(cams.Skip(1).All(c => c.camera.orthographic && c.camera.rect.width == 1f));
		g.call("fillRectRGB", 0, 0, 10, 10, -1, 0, 1);
		g.call("req_flush", 1);
		Assert.Equal(4, meshes[1].GetComponent<MeshFilter>().mesh.vertices.Length);
		g.call("drawString_sub", g.app, "abc", 100, 50, 9);
		g.call("OnGUI");
		Assert.Contains(GUI.labels, l => l.Value == "abc" && l.Key.x == 100 - 21 && l.Key.y == 50);
	}

	[Fact]
	public void equipping_from_the_stock_swaps_weapons_and_unequipping_returns_it()
	{
		Game g = new_game();
		Assert.Equal(60, g.app.scr_hensu[514]);
		Assert.Equal(10, g.calli("get_equ_wep_atk", g.app, 0, 0));
		short entry = g.app.scr_hensu[1700];
		Assert.Equal(1, entry & 255);
		int packed = (entry >> 8 & 255) << 16 | 61;
		g.call("item_soubi_sub", g.app, 0, packed, 0, -1, 0, 0);
		Assert.Equal(61, g.app.scr_hensu[514]);
		Assert.Equal(20, g.calli("get_equ_wep_atk", g.app, 0, 0));
		Assert.Equal(1, g.calli("get_have_wep_num", g.app));
		Assert.Equal(0, g.app.scr_hensu[1700] & 255);
		g.call("item_soubi_sub", g.app, 0, 9999, 0, -1, 0, 0);
		Assert.Equal(-1, g.app.scr_hensu[514]);
		Assert.Equal(2, g.calli("get_have_wep_num", g.app));
		// Armour and accessories count in the bag.
		g.call("item_soubi_sub", g.app, 2, 260, 0, -1, 0, 0);
		Assert.Equal(0, g.app.scr_flg[660 + 260]);
		Assert.Equal(5, g.app.scr_hensu[562]);
	}

	[Fact]
	public void best_equipment_takes_only_what_is_stronger()
	{
		Game g = new_game();
		g.call("saikyou_soubi_set", g.app, 0, 0);
		Assert.Equal(61, g.app.scr_hensu[514]);
		Assert.Equal(181, g.app.scr_hensu[522 + 0]);
		Assert.Equal(0, g.app.scr_flg[660 + 181]);
		Assert.Equal(1, g.app.scr_flg[660 + 180]);
		// Nothing better for the next member: gear stays.
		g.call("saikyou_soubi_set", g.app, 1, 0);
		Assert.Equal(90, g.app.scr_hensu[514 + 1]);
		Assert.Equal(180, g.app.scr_hensu[522 + 1]);
	}

	[Fact]
	public void floor_damage_takes_a_share_of_max_hp_but_leaves_one()
	{
		Game g = new_game();
		g.app.scr_hensu[864 + 3] = 16384;
		Assert.Equal(3, g.calli("party_dmg", g.app, -1, 10));
		Assert.Equal(108, g.calli("chr_para_get", g.app, 0, 6));
		Assert.Equal(110, g.calli("chr_para_get", g.app, 3, 6));
		Assert.Equal(1, g.calli("party_dmg", g.app, 1, 200));
		Assert.Equal(1, g.calli("chr_para_get", g.app, 1, 6));
	}

	[Fact]
	public void quest_list_keeps_story_order_and_promotes_finished_predecessors()
	{
		Game g = new_game();
		g.app.scr_flg[400 + 0] = 1;
		g.app.scr_flg[400 + 1] = 2;
		g.app.scr_flg[400 + 3] = 1;
		g.call("set_quest_list", g.app, 0);
		Assert.Equal(new short[] { 0, 1, 3 }, g.app.have_item_list.Take(g.app.have_item_list_max).ToArray());
		Assert.Equal(2, g.app.scr_flg[400]);
		Assert.Equal(2, (short)g.call("get_quest_num", g.app, 0, 0));
		Assert.Equal(2, (short)g.call("get_quest_no_end_num", g.app, 0, 0, 1));
	}

	[Fact]
	public void a_saved_slot_loads_back_with_copy_protection_flags_in_force()
	{
		Game g = new_game();
		g.app.scr_hensu[294] = 240;
		Assert.Equal(10000, g.calli("game_save", g.app, 1234567L, 1));
		Assert.True(File.Exists(Application.persistentDataPath + "/savedata3"));
		short hp = g.app.scr_hensu[394];
		g.app.scr_hensu[394] = 1;
		g.app.scr_flg[660] = 0;
		g.call("game_load", g.app, 1);
		Assert.Equal(hp, g.app.scr_hensu[394]);
		Assert.Equal(5, g.app.scr_flg[660]);
		Assert.Equal(240, g.app.scr_hensu[294]);
		Assert.Equal(1234567, g.calli("sint_get", g.app, g.app.scr_hensu, 280));
		Assert.Equal(1, g.app.scr_flg[15]);
		Assert.Equal(2, g.app.scr_flg[185]);
		Assert.Equal(1, g.app.game_load_flg);
	}

	[Fact]
	public void split_downloads_join_and_pass_their_md5()
	{
		Game g = new Game();
		string dir = Application.persistentDataPath + "/";
		byte[] part0 = { 1, 2, 3 }, part1 = { 4, 5 };
		File.WriteAllBytes(dir + "X00data01.bin", part0);
		File.WriteAllBytes(dir + "X01data01.bin", part1);
		File.WriteAllBytes(dir + "data01_hs.bin", System.Security.Cryptography.MD5.HashData(new byte[] { 1, 2, 3, 4, 5 }));
		Assert.Equal(0, g.calli("sub_download_file_make", dir, 1));
		Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(dir + "data01.bin"));
		Assert.True((bool)g.call("chk_md5", dir + "data01.bin", dir + "data01_hs.bin"));
		File.WriteAllBytes(dir + "X01data01.bin", new byte[] { 9 });
		g.call("sub_download_file_make", dir, 1);
		Assert.False((bool)g.call("chk_md5", dir + "data01.bin", dir + "data01_hs.bin"));
		File.Delete(dir + "X01data01.bin");
		Assert.Equal(-1, g.calli("sub_download_file_make", dir, 1));
		Assert.False(File.Exists(dir + "data01.bin"));
	}

	[Fact]
	public void split_32_bit_values_and_bit_fields()
	{
		Game g = new Game();
		short[] a = new short[8];
		g.call("sint_set", g.app, a, 0, 123456789);
		Assert.Equal(123456789, g.calli("sint_get", g.app, a, 0));
		g.call("sint_set2", g.app, a, 2, 5, 70000);
		g.call("sint_add2", g.app, a, 2, 5, -70001);
		Assert.Equal(-1, g.calli("sint_get2", g.app, a, 2, 5));
		Assert.True(g.calli("sint_cmp", g.app, a, 0, 123456790) < 0);
		g.call("sint_bit_set", g.app, a, 6, 2, 17, 1);
		Assert.Equal(2, a[7]);
		Assert.Equal(1, g.calli("sint_bit_get", g.app, a, 6, 2, 17));
		Assert.Equal(0, g.calli("sint_bit_get", g.app, a, 6, 2, 32));
	}

	[Fact]
	public void a_trophy_sets_its_bit_once_and_queues_one_notice()
	{
		Game g = new Game();
		g.call("trophy_set", g.app, 0, 9);
		Assert.Equal(1, g.calli("bit_data_get", g.field<sbyte[]>("game_center_save"), 9, 15));
		Assert.Equal(22, g.game.snd_req_no);
		Assert.Equal(16, new FileInfo(Application.persistentDataPath + "/gc_save").Length);
		int snd = g.game.snd_req_cnt;
		g.call("trophy_set", g.app, 0, 9);
		Assert.Equal(snd, g.game.snd_req_cnt);
		Assert.Equal(1, g.field<int>("notify_req_cnt"));
		g.frame();
		Assert.Contains("Trophy 10", g.text());
		for (int i = 0; i < 120; i++) {
			g.frame();
		}
		Assert.Equal(0, g.field<int>("notify_pha"));
		Assert.DoesNotContain("Trophy", g.text());
		// Eleven notices: the ring of ten overwrites the oldest.
		g.call("notify_ctrl_init");
		for (int i = 0; i < 11; i++) {
			g.call("notify_req", "t" + i, "m" + i);
		}
		Assert.Equal("t10", g.field<string[]>("notify_tit")[0]);
	}

	[Fact]
	public void auto_heal_spends_mp_until_the_party_is_whole()
	{
		Game g = new_game();
		Assert.Equal(1, g.calli("hp_auto_heal", g.app));
		g.call("sint_set2", g.app, g.app.scr_hensu, 394, 1115, 20);
		Assert.Equal(0, g.calli("hp_auto_heal", g.app));
		Assert.Equal(120, g.calli("chr_para_get", g.app, 0, 6));
		Assert.Equal(22, g.app.scr_hensu[410 + 1]);
		Assert.Equal(2, g.app.scr_hensu[1101]);
		g.call("sint_set2", g.app, g.app.scr_hensu, 394, 1115, 1);
		g.app.scr_hensu[410 + 1] = 3;
		Assert.Equal(2, g.calli("hp_auto_heal", g.app));
	}
}
