/*
 * Finds a shortest route on a walkability grid with A*, moving only up, down, left or right.
 * Create checks its inputs, then expands cells in order of steps walked plus Manhattan distance to
 * the target. Those cells come from a binary min-heap that Push and Pop keep in a List<long>. Each
 * cell's steps, parent and closed flag sit in arrays indexed x + y * width. Reaching the target
 * reads the route back through the parents into _path, target first.
 */
using System.Collections.Generic;

/// <summary>
/// マップ上の経路探索 (A*)
/// 上下左右の4方向移動、1マスのコストは1、推定値はマンハッタン距離なので最短経路を返す
/// </summary>
public class AStar
{
    /// <summary>マップ上のマス座標. yは下に向かって増える</summary>
    public struct sPoint
    {
        public int x;
        public int y;

        public sPoint(int _x, int _y)
        {
            x = _x;
            y = _y;
        }
    }

    // 上下左右
    static readonly int[] DIR_X = { 0, 1, 0, -1 };
    static readonly int[] DIR_Y = { -1, 0, 1, 0 };

    /// <summary>
    /// 経路を探索し、_pathへ目的地から順に格納する
    /// [0]が目的地、最後が開始地点. 成功時は必ず2件以上
    /// </summary>
    /// <param name="_walk">歩けるマスがtrue. 添字は x + y * _width</param>
    /// <param name="_startX">開始地点X (プレイヤーのマス)</param>
    /// <param name="_startY">開始地点Y</param>
    /// <param name="_targetX">目的地X</param>
    /// <param name="_targetY">目的地Y</param>
    /// <param name="_width">マップの横マス数</param>
    /// <param name="_height">マップの縦マス数</param>
    /// <param name="_path">結果の格納先. 失敗時は空</param>
    /// <returns>目的地へ辿り着けたらtrue</returns>
    public bool Create(bool[] _walk, int _startX, int _startY, int _targetX, int _targetY, int _width, int _height, List<sPoint> _path)
    {
        // _path is emptied before any check, so every false return leaves it empty.
        _path.Clear();

        // A _walk array shorter than width * height cells is rejected before any indexing.
        if (_walk == null || _width <= 0 || _height <= 0 || _walk.Length < _width * _height) { return false; }
        if (!IsInside(_startX, _startY, _width, _height) || !IsInside(_targetX, _targetY, _width, _height)) { return false; }
        // 開始地点そのものは経路にならない
        if (_startX == _targetX && _startY == _targetY) { return false; }
        if (!_walk[_targetX + _targetY * _width]) { return false; }

        int m_size = _width * _height;
        int m_start = _startX + _startY * _width;
        int m_target = _targetX + _targetY * _width;

        // 開始地点からの歩数 (-1は未到達)、1つ前のマス、確定済みか
        int[] m_cost = new int[m_size];
        int[] m_parent = new int[m_size];
        bool[] m_isClose = new bool[m_size];
        for (int i = 0; i < m_size; i++) { m_cost[i] = -1; }

        // オープンリスト. 二分ヒープ (推定総コスト, マス番号)
        List<long> m_open = new List<long>();
        m_cost[m_start] = 0;
        m_parent[m_start] = -1;
        // Example: start (0,0), target (2,1), width 3 gives start index 0, target index 5 and a
        // first score of 0 + 3 = 3.
        Push(m_open, Heuristic(_startX, _startY, _targetX, _targetY), m_start);

        while (m_open.Count > 0)
        {
            int m_cur = Pop(m_open);
            // A cell can be pushed several times when a shorter route lowers its cost; the older,
            // larger entries pop later and are skipped here.
            if (m_isClose[m_cur]) { continue; }
            m_isClose[m_cur] = true;

            // Manhattan distance never overestimates and changes by at most 1 per step, so the
            // first time the target is popped its step count is final.
            if (m_cur == m_target)
            {
                // 目的地から親を辿るので、目的地が先頭になる
                for (int i = m_target; i != -1; i = m_parent[i])
                {
                    // An index goes back to a cell by remainder and quotient: index 5 with width 3
                    // is (2,1).
                    _path.Add(new sPoint(i % _width, i / _width));
                }
                UnityEngine.Debug.Log("route: " + (_path.Count - 1) + " steps to (" + _targetX + ", " + _targetY + ")");
                return true;
            }

            int m_curX = m_cur % _width;
            int m_curY = m_cur / _width;
            for (int d = 0; d < 4; d++)
            {
                int m_nx = m_curX + DIR_X[d];
                int m_ny = m_curY + DIR_Y[d];
                if (!IsInside(m_nx, m_ny, _width, _height)) { continue; }

                int m_next = m_nx + m_ny * _width;
                if (!_walk[m_next] || m_isClose[m_next]) { continue; }

                int m_newCost = m_cost[m_cur] + 1;
                // Only a strictly shorter route replaces a known cost, so ties keep the first
                // parent found.
                if (m_cost[m_next] != -1 && m_cost[m_next] <= m_newCost) { continue; }

                m_cost[m_next] = m_newCost;
                m_parent[m_next] = m_cur;
                Push(m_open, m_newCost + Heuristic(m_nx, m_ny, _targetX, _targetY), m_next);
            }
        }

        // 目的地へ辿り着けない
        return false;
    }

    static bool IsInside(int _x, int _y, int _width, int _height)
    {
        return _x >= 0 && _y >= 0 && _x < _width && _y < _height;
    }

    // マンハッタン距離
    static int Heuristic(int _x, int _y, int _targetX, int _targetY)
    {
        return System.Math.Abs(_x - _targetX) + System.Math.Abs(_y - _targetY);
    }

    // 上位32bitに推定総コスト、下位32bitにマス番号を入れて、小さい順に取り出す
    static void Push(List<long> _heap, int _score, int _index)
    {
        // The score goes in the high 32 bits and the index, as unsigned, in the low 32. Comparing
        // the longs therefore orders by score, then by index. Scores are never negative, so the
        // sign bit stays clear.
        _heap.Add(((long)_score << 32) | (uint)_index);
        int i = _heap.Count - 1;
        while (i > 0)
        {
            int m_up = (i - 1) / 2;
            // Sift up: stop once the parent at (i - 1) / 2 is not larger.
            if (_heap[m_up] <= _heap[i]) { break; }
            long m_tmp = _heap[m_up]; _heap[m_up] = _heap[i]; _heap[i] = m_tmp;
            i = m_up;
        }
    }

    static int Pop(List<long> _heap)
    {
        // Create only calls Pop while the heap has entries.
        long m_top = _heap[0];
        int m_last = _heap.Count - 1;
        // The last entry moves to the root and is removed from the end. With one entry the heap
        // becomes empty, and the loop below stops at once.
        _heap[0] = _heap[m_last];
        _heap.RemoveAt(m_last);

        int i = 0;
        while (true)
        {
            int m_min = i;
            int m_l = i * 2 + 1;
            int m_r = m_l + 1;
            if (m_l < _heap.Count && _heap[m_l] < _heap[m_min]) { m_min = m_l; }
            if (m_r < _heap.Count && _heap[m_r] < _heap[m_min]) { m_min = m_r; }
            if (m_min == i) { break; }
            long m_tmp = _heap[m_min]; _heap[m_min] = _heap[i]; _heap[i] = m_tmp;
            i = m_min;
        }
        // Masking the low 32 bits recovers the cell index stored by Push.
        return (int)(m_top & 0xFFFFFFFF);
    }
}
