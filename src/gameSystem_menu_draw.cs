using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// メニューの描画部品
	//****************************************************************
	// One member's panel: name, HP and MP (the menu's, mode 5, with small gauges; mode 12 the
	// gauges only); flip highlights it.
	private void ply_stat_one_draw(GameLib app, int x, int y, int slot, int mode, int flip)
	{
		int chr = app.scr_hensu[269 + slot];
		if (chr < 0) {
			return;
		}
		int hp = chr_para_get(app, chr, 6);
		int hp_max = chr_para_get(app, chr, 8);
		int sp = app.scr_hensu[410 + chr];
		int sp_max = app.scr_hensu[418 + chr] + app.scr_hensu[554 + chr] + app.scr_hensu[730 + chr];
		if (app.battle_flg && slot < app.btl_ply_max) {
			hp = app.btl_chr_hp_write[slot];
			hp_max = app.btl_chr_hp_max[slot];
			sp = app.btl_chr_sp_write[slot];
			sp_max = app.btl_chr_sp_max[slot];
		}
		if (mode == 12) {
			stat_gage_draw(app, hp, hp_max, x + 10, y + 56, 0);
			stat_gage_draw(app, sp, sp_max, x + 10, y + 80, 1);
			return;
		}
		__setColor(app, flip != 0 ? 0xffff00 : 0xffffff);
		drawString_sub(app, get_chr_name(app, chr), x + 10, y + 4, 8);
		drawString_sub(app, "HP", x + 10, y + 32, 8, 20);
		draw_kazu_str_sub(app, hp, 1, x + 170, y + 32, 1, 8, 14);
		drawString_sub(app, "MP", x + 10, y + 58, 8, 20);
		draw_kazu_str_sub(app, sp, 1, x + 170, y + 58, 1, 8, 14);
		if (mode == 5) {
			stat_gage_draw2(app, hp, hp_max, x + 10, y + 52, 0);
			stat_gage_draw2(app, sp, sp_max, x + 10, y + 78, 1);
		}
	}

	// The premium point balance in a corner.
	private void menu_ckpt_item_draw(GameLib app, int mode, int x, int y, int a, int b, int anchor)
	{
		__setColor(app, 0xffffff);
		draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0), 1, x, y, 1, 8, 14);
		drawString_sub(app, "AMP", x + 20, y, 8);
	}

	// Character chr's bust-up, greyed when gray is set.
	private void menu_bup_draw_sub(GameLib app, int x, int y, int chr, int size, int a, int gray, int b, int c)
	{
		draw_ptn_sub2(app, stat_bup_start_tbl[chr], x, y, 100, 100, 0, gray != 0 ? 50 : 100, 100, 0, 0, 0, 0, 0, 0);
	}

	// A weapon's name with its level: item item, its work holding the level.
	private string wep_name_get(GameLib app, int item, int work)
	{
		int lv = get_wep_param(app, work, 1);
		return (japan ? item_nam_tbl[item] : e_item_nam_tbl[item]) + (lv > 0 ? " +" + lv : "");
	}

	// Name of the weapon at stock index idx, or in the hand of character idx - 150.
	private string get_have_wep_name_code(GameLib app, int idx, int mode)
	{
		if (idx >= 150) {
			return wep_name_get(app, app.scr_hensu[514 + idx - 150], app.scr_hensu[1694 + idx - 150]);
		}
		return wep_name_get(app, (app.scr_hensu[1700 + idx] & 255) + 60, app.scr_hensu[1700 + idx] >> 8 & 255);
	}

	private void wep_name_draw(GameLib app, int idx, int x, int y, int gray, int anchor)
	{
		if (gray != 0) {
			__setColor(app, 9737364);
		}
		drawString_sub(app, get_have_wep_name_code(app, idx, 0), x, y, anchor);
	}

	// The values of a weapon's filled slots.
	private void wep_option_draw(GameLib app, int x, int y, int work, int mode)
	{
		for (int i = 0; i < 4; i++) {
			if (get_wep_param(app, work, 10 + i) != 0) {
				draw_kazu_str_sub(app, get_wep_param(app, work, 2 + i), 1, x + 40 + i * 60, y, 1, 8, 12);
			}
		}
	}

	// The world map (its art is blank) and, from the monster book, the monster's habitat.
	private void world_map_show(GameLib app)
	{
		window_draw(app, 0, 0, 960, 640, 32, 11, 100);
		int h = app.monster_dat_tbl[0][5];
		if (app.zukan_jump_flg != 0 && h >= 0) {
			__setColor(app, 0xffffff);
			drawString_sub(app, (japan ? "生息地：" : "Habitat: ") + (japan ? map_str : e_map_str)[seisoku_point_tbl[h, 0]], 480, 300, 9);
		}
	}

	// The status screen's portrait of chr: its sheet into image slot 4 (art: blank).
	int menu_stat_img_set_flg;

	private void menu_stat_img_set(GameLib app, int chr)
	{
		image_ptn_set_name_png(app, "bup" + chr, 4, null, -1, 0, 0);
		menu_stat_img_set_flg = 0;
	}

	private void menu_bup_draw(GameLib app, int x, int y, int chr, int face, int blush, int size)
	{
		draw_ptn_sub2(app, stat_bup_start_tbl[chr], x, y, size, size, 0, 100, 100, 0, 0, 0, 0, 0, 0);
	}
}
