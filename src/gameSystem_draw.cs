using System;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// ２Ｄ描画
	// Each request fills one quad buffer; req_flush puts the quads into the layer's mesh. Text is
	// queued with its place and colour and drawn by OnGUI.
	//****************************************************************
	GameObject[] gcam_tbl = new GameObject[7];
	GameObject gcam;
	GameObject[] gobj2d_tbl = new GameObject[7];
	float[] layer_zoom = new float[7];
	Vector3[][] req_vert = new Vector3[5000][];
	Vector2[][] req_uv = new Vector2[5000][];
	Color[][] req_col = new Color[5000][];
	int req_cnt;
	Dictionary<long, int> mtl_dict;
	int mtl_idx;
	float pofs, draw_pofs;
	int[][] save_clip = new int[10][];
	int save_clip_idx;
	bool clip_enable_flg;
	int[] clip_rect = new int[4];
	int disp_width, disp_height;
	int cam_layer = 1;
	float view_scale = 1f, view_x, view_y;
	int screen_rotate;
	int screen_ofx, screen_ofy;
	int font_size = 28;
	float g2d_ofs_x, g2d_ofs_y;
	int draw_col = 0xffffff;
	Color req_col2 = new Color(1f, 1f, 1f, 1f);

	// Texture handles; an image slot (shared_data.all_img) holds the handle of its sheet.
	Texture2D[] g2d_tex_tbl = new Texture2D[512];

	public struct DrawStr
	{
		public int x, y, col;
		public string str;
	}
	public List<DrawStr> str_req_tbl = new List<DrawStr>();

	private int g2d_tex_set(Texture2D tex)
	{
		int i = Array.IndexOf(g2d_tex_tbl, null);
		g2d_tex_tbl[i] = tex;
		return i;
	}

	private void deleteTexture2(int tex)
	{
		if (tex >= 0) {
			g2d_tex_tbl[tex] = null;
		}
	}

	private void image_delete(GameLib app, int slot)
	{
		if (shared_data.all_img[slot] != -1) {
			deleteTexture2(shared_data.all_img[slot]);
			shared_data.all_img[slot] = -1;
		}
	}

	private void app_image_delate(GameLib app)
	{
		for (int i = 0; i < shared_data.all_img.Length; i++) {
			image_delete(app, i);
		}
	}

	// Loads pattern sheet name into image slot; its patterns ("ptn width height" a line) come
	// from the data file name_ptn. The sheet itself is art: a blank texture.
	private void image_ptn_set_name_png(GameLib app, string name, int slot, short[] ptn_dat, int ptn_sta, int a, int b)
	{
		image_delete(app, slot);
		shared_data.all_img[slot] = g2d_tex_set(new Texture2D(1024, 1024));
		TextAsset t = Resources.Load(name + "_ptn") as TextAsset;
		if (t == null) {
			return;
		}
		foreach (string line in System.Text.Encoding.ASCII.GetString(t.bytes).Split('\n')) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 3) {
				int ptn = int.Parse(w[0]);
				app.all_idx[ptn] = slot;
				app.all_ptn[ptn * 4 + 2] = int.Parse(w[1]);
				app.all_ptn[ptn * 4 + 3] = int.Parse(w[2]);
			}
		}
	}

	// System textures (11 sign-in icon, 12 achievements icon, 13 notice icon).
	private void image_set_tbl(int idx)
	{
		shared_data.sys_tex_font[idx] = g2d_tex_set(new Texture2D(64, 64));
	}

	private void tex_font_init()
	{
		image_set_tbl(11);
		image_set_tbl(12);
	}

	// The map's character font set, in size.
	private void char_font_set(GameLib app, int size)
	{
		for (int i = 0; i < 2; i++) {
			tex_font_res[i] = new Font();
			tex_tbl[198 + i] = new Texture2D(size, size);
		}
	}

	private int get_ptn_width(GameLib app, int ptn)
	{
		return app.all_ptn[ptn * 4 + 2];
	}

	private int get_ptn_height(GameLib app, int ptn)
	{
		return app.all_ptn[ptn * 4 + 3];
	}

	//----------------------------------------------------------------
	// quads
	//----------------------------------------------------------------
	private void draw_2d_req_init(GameLib app)
	{
		req_cnt = 0;
		str_req_tbl.Clear();
	}

	private void g2d_req_init(float zoom)
	{
		g2d_req_init(zoom, 0f, 0f, disp_width, disp_height, disp_width / 2, disp_height / 2);
	}

	// The following requests go into a layer shown at x,y of the screen.
	private void g2d_req_init(float zoom, float x, float y, float w, float h, float cx, float cy)
	{
		layer_zoom[cam_layer] = zoom;
		g2d_ofs_x = x;
		g2d_ofs_y = y;
	}

	private void quad_req(int x, int y, int w, int h, int argb)
	{
		if (req_cnt >= req_vert.Length || req_vert[req_cnt] == null) {
			return;
		}
		x += (int)g2d_ofs_x;
		y += (int)g2d_ofs_y;
		if (clip_enable_flg && (x >= clip_rect[0] + clip_rect[2] || y >= clip_rect[1] + clip_rect[3] || x + w <= clip_rect[0] || y + h <= clip_rect[1])) {
			return;
		}
		Color c = new Color((argb >> 16 & 255) / 255f, (argb >> 8 & 255) / 255f, (argb & 255) / 255f, (argb >> 24 & 255) / 255f);
		req_vert[req_cnt][0] = new Vector3(x, y, pofs);
		req_vert[req_cnt][1] = new Vector3(x + w, y, pofs);
		req_vert[req_cnt][2] = new Vector3(x, y + h, pofs);
		req_vert[req_cnt][3] = new Vector3(x + w, y + h, pofs);
		for (int i = 0; i < 4; i++) {
			req_uv[req_cnt][i] = new Vector2(i & 1, i >> 1);
			req_col[req_cnt][i] = c;
		}
		req_cnt++;
	}

	// Puts the queued quads into the mesh of layer.
	private void req_flush(int layer)
	{
		Mesh mesh = gobj2d_tbl[layer].GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = new Vector3[req_cnt * 4];
		mesh.uv = new Vector2[req_cnt * 4];
		mesh.colors = new Color[req_cnt * 4];
		mesh.triangles = new int[req_cnt * 6];
		for (int i = 0; i < req_cnt; i++) {
			Array.Copy(req_vert[i], 0, mesh.vertices, i * 4, 4);
			Array.Copy(req_uv[i], 0, mesh.uv, i * 4, 4);
			Array.Copy(req_col[i], 0, mesh.colors, i * 4, 4);
			int[] tri = { 0, 1, 2, 2, 1, 3 };
			for (int j = 0; j < 6; j++) {
				mesh.triangles[i * 6 + j] = i * 4 + tri[j];
			}
		}
		req_cnt = 0;
	}

	private void setClip(int x, int y, int w, int h)
	{
		clip_rect[0] = x;
		clip_rect[1] = y;
		clip_rect[2] = w;
		clip_rect[3] = h;
	}

	private void setColor(int rgb)
	{
		draw_col = rgb & 0xffffff;
	}

	private void __setColor(GameLib app, int rgb)
	{
		setColor(rgb);
	}

	// Text is drawn with no shadow or outline.
	private void setShadowColor(GameLib app, int rgb)
	{
	}

	private void setHutiColor(GameLib app, int rgb)
	{
	}

	// The font size after the call; 999 asks without changing it.
	private int setFont(int style, int size)
	{
		if (size != 999) {
			font_size = size;
		}
		return font_size;
	}

	private void _fillRect(int x, int y, int w, int h)
	{
		quad_req(x, y, w, h, draw_col | unchecked((int)0xff000000));
	}

	private void _drawRect(int x, int y, int w, int h)
	{
		_fillRect(x, y, w, 1);
		_fillRect(x, y + h - 1, w, 1);
		_fillRect(x, y, 1, h);
		_fillRect(x + w - 1, y, 1, h);
	}

	private void fillRectRGB(int x, int y, int w, int h, int argb, int a, int b)
	{
		quad_req(x, y, w, h, argb);
	}

	private void fillRect_half(int x, int y, int w, int h, int alpha)
	{
		quad_req(x, y, w, h, draw_col | (alpha * 255 / 100) << 24);
	}

	// Pattern ptn at x,y, scaled w%/h%.
	private void draw_ptn_sub2(GameLib app, int ptn, int x, int y, int w, int h, int flip, int alpha, int rgb, int a, int b, int c, int d, int rot, int e)
	{
		if (ptn >= 0) {
			quad_req(x, y, get_ptn_width(app, ptn) * w / 100, get_ptn_height(app, ptn) * h / 100, 0xffffff | (alpha * 255 / 100) << 24);
		}
	}

	private void draw_ptn_sub(GameLib app, int ptn, int x, int y, int w, int h, int flip)
	{
		draw_ptn_sub2(app, ptn, x, y, w, h, flip, 100, 100, 0, 0, 0, 0, 0, 0);
	}

	private void draw_ptn(GameLib app, int ptn, int x, int y)
	{
		draw_ptn_sub(app, ptn, x, y, 100, 100, 0);
	}

	// Texture tex (or its part sx,sy,sw,sh; -1 = whole) at x,y, scaled zx%/zy%.
	private void SprReq(int tex, int x, int y, int sx, int sy, int sw, int sh, int a, int b, int zx, int zy, int rot, int c, int d)
	{
		if (tex < 0 || g2d_tex_tbl[tex] == null) {
			return;
		}
		if (sw < 0) {
			sw = g2d_tex_tbl[tex].width;
			sh = g2d_tex_tbl[tex].height;
		}
		quad_req(x, y, sw * zx / 100, sh * zy / 100, unchecked((int)0xffffffff));
	}

	private void window_draw(GameLib app, int x, int y, int w, int h, int type, int sub, int alpha)
	{
		quad_req(x, y, w, h, (alpha * 255 / 100) << 24);
	}

	private void window_draw3(GameLib app, int x, int y, int w, int h, int type)
	{
		window_draw(app, x, y, w, h, type, 0, 100);
	}

	// A window that is also the touch key key.
	private void draw_win_cur_area(GameLib app, int x, int y, int w, int h, int flg, int sub, int alpha, long key)
	{
		window_draw(app, x, y, w, h, flg, sub, alpha);
		if (key >= 0) {
			sys_key_req((int)key, x, y, w, h, 1, 2);
		}
	}

	// An icon that is also the touch key touch_id (0 = none).
	private void draw_menu_icon_button(GameLib app, int ptn, int x, int y, int size, int touch_id, int color_par, int type, int a, int b, int c, int d)
	{
		draw_ptn_sub2(app, ptn, x, y, size, size, 0, type, color_par, 0, 0, 0, 0, 0, 0);
		if (touch_id != 0) {
			sys_key_req(touch_id, x, y, get_ptn_width(app, ptn), get_ptn_height(app, ptn), 1, 2);
		}
	}

	// Page dots: cur of max pages.
	private void page_window_draw(GameLib app, int x, int y, int w, int h, int max, int cur, int ofs, int wid)
	{
		for (int i = 0; i < max; i++) {
			quad_req(x - max * w / 2 + i * w, y, w / 2, h / 2, i == cur ? unchecked((int)0xffffffff) : unchecked((int)0xff808080));
		}
	}

	// A prompt with n answers (a party member's name where the answer list has none); the
	// answers are touch keys from key.
	private void sel_window_draw_sub(GameLib app, int x, int y, string str, string[] ans, string[] sub, int n, int cur, int key, int mode)
	{
		window_draw(app, x, y, 944, 230, 8, 5, 100);
		__setColor(app, 0xffffff);
		drawString_sub(app, str, 480, y + 20, 9);
		for (int i = 0; i < n; i++) {
			int xx = 480 - n * 110 + i * 220;
			string s = ans != null && i < ans.Length ? ans[i] : get_chr_name(app, app.scr_hensu[269 + i]);
			__setColor(app, i == cur ? 0xffff00 : 0xffffff);
			draw_win_cur_area(app, xx, y + 110, 200, 70, 8, i == cur ? 4 : 0, 100, key < 0 ? -1 : key + i);
			drawString_sub(app, s, xx + 100, y + 130, 9);
		}
	}

	private void sel_window_draw(GameLib app, int x, int y, string str, string[] ans, int n, int cur, int key, int mode)
	{
		sel_window_draw_sub(app, x, y, str, ans, null, n, cur, key, mode);
	}

	// The blink of a selected item, in percent.
	private int icade_col_par_get()
	{
		return icade_col_par_get_sub(0, gameLibWork.sysTim);
	}

	private int icade_col_par_get_sub(int mode, int tim)
	{
		return 70 + Math.Abs(tim % 20 - 10) * 3;
	}

	//----------------------------------------------------------------
	// text
	//----------------------------------------------------------------
	// Width in pixels: a full-width character takes the font size, any other half of it.
	private int get_str_width(string str)
	{
		int w = 0;
		foreach (char c in str ?? "") {
			w += c < 0x100 || (c >= 0xff61 && c <= 0xff9f) ? font_size / 2 : font_size;
		}
		return w;
	}

	// Anchor: bit 1 centres the text on x, otherwise x is its left edge.
	private void drawString_sub(GameLib app, string str, int x, int y, int anchor)
	{
		if (string.IsNullOrEmpty(str)) {
			return;
		}
		if ((anchor & 1) != 0) {
			x -= get_str_width(str) / 2;
		}
		DrawStr d;
		d.x = x + (int)g2d_ofs_x;
		d.y = y + (int)g2d_ofs_y;
		d.col = draw_col;
		d.str = str;
		str_req_tbl.Add(d);
	}

	private void drawString_sub(GameLib app, string str, int x, int y, int anchor, int size)
	{
		int keep = font_size;
		font_size = size;
		drawString_sub(app, str, x, y, anchor);
		font_size = keep;
	}

	private void drawStringCenter(string str, int x, int y)
	{
		drawString_sub(gameLibWork, str, x, y, 1);
	}

	private int get_num_keta(GameLib app, int num)
	{
		return Math.Abs(num).ToString().Length;
	}

	// num, at least keta digits, its last digit at x; digits are pitch apart.
	private void draw_kazu_str_sub(GameLib app, int num, int keta, int x, int y, int a, int anchor, int pitch)
	{
		string s = num.ToString().PadLeft(keta, '0');
		drawString_sub(app, s, x - (s.Length - 1) * pitch, y, 8);
	}

	private void minus_draw_str(GameLib app, int x, int y, int keta, int a, int anchor, int pitch)
	{
		drawString_sub(app, new string('-', keta), x - (keta - 1) * pitch, y, 8);
	}

	// num in full-width digits.
	private string get_str_large_num(GameLib app, int num, int mode)
	{
		char[] s = num.ToString().ToCharArray();
		for (int i = 0; i < s.Length; i++) {
			s[i] = s[i] == '-' ? '－' : (char)(s[i] - '0' + '０');
		}
		return new string(s);
	}

	private string get_str_large_num(GameLib app, int num)
	{
		return get_str_large_num(app, num, 0);
	}
}
